// Stand-in for Acr.UserDialogs: the loading indicator the app shows while it waits.
// Nothing is drawn here; the stand-in phone reads LoadingTitle (a stand-in extra) to show it.
// Callable from any thread.
using System;
using System.Collections.Generic;

namespace Acr.UserDialogs
{
    public enum MaskType
    {
        Black,
        Gradient,
        Clear,
        None
    }

    public interface IProgressDialog : IDisposable
    {
    }

    public interface IUserDialogs
    {
        void ShowLoading(string title = null, MaskType? maskType = null);

        void HideLoading();

        IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null);
    }

    public static class UserDialogs
    {
        static readonly LoadingDialogs instance = new LoadingDialogs();

        public static IUserDialogs Instance
        {
            get { return instance; }
        }

        // The title of the loading indicator on screen (the latest still shown), null when none is.
        public static string LoadingTitle
        {
            get { return instance.Title; }
        }

        // Nothing to set up: no Android dialogs are drawn.
        public static void Init(Android.App.Activity activity)
        {
        }
    }

    class LoadingDialogs : IUserDialogs
    {
        readonly object locker = new object();
        // Shown indicators, oldest first.
        readonly List<LoadingDialog> shown = new List<LoadingDialog>();
        // The one ShowLoading shows and HideLoading hides.
        LoadingDialog current;

        internal string Title
        {
            get
            {
                lock (locker)
                    return shown.Count == 0 ? null : shown[shown.Count - 1].Title ?? "";
            }
        }

        public void ShowLoading(string title = null, MaskType? maskType = null)
        {
            LoadingDialog dialog = new LoadingDialog(this, title);
            LoadingDialog previous;
            lock (locker)
            {
                previous = current;
                current = dialog;
                shown.Add(dialog);
            }
            previous?.Dispose();
        }

        public void HideLoading()
        {
            LoadingDialog dialog;
            lock (locker)
            {
                dialog = current;
                current = null;
            }
            dialog?.Dispose();
        }

        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            LoadingDialog dialog = new LoadingDialog(this, title);
            if (show)
            {
                lock (locker)
                    shown.Add(dialog);
            }
            return dialog;
        }

        internal void Hide(LoadingDialog dialog)
        {
            lock (locker)
                shown.Remove(dialog);
        }
    }

    class LoadingDialog : IProgressDialog
    {
        readonly LoadingDialogs owner;

        internal LoadingDialog(LoadingDialogs owner, string title)
        {
            this.owner = owner;
            Title = title;
        }

        internal string Title { get; }

        public void Dispose()
        {
            owner.Hide(this);
        }
    }
}
