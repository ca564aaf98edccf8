// Stand-in for Rg.Plugins.Popup's PopupNavigation: keeps the popup stack.
// Every change runs on the UI thread (inline when already there); the returned task completes once it is done.
// A pushed page gets the main page as Parent (so app styles and resources resolve) and is sent Appearing;
// a removed page is sent Disappearing once and loses its Parent. A push ends after the appearing
// animation time, between the page's animation hooks; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        static readonly PopupStackNavigation implementation = new PopupStackNavigation();

        public static IPopupNavigation Instance
        {
            get { return implementation; }
        }

        internal static PopupStackNavigation Implementation
        {
            get { return implementation; }
        }

        // The stand-in's own entry for the phone: true while a pushed page's appearing animation runs.
        public static bool Animando
        {
            get { return System.Threading.Volatile.Read(ref implementation.animazioni) > 0; }
        }
    }

    internal class PopupStackNavigation : IPopupNavigation
    {
        readonly List<PopupPage> stack = new List<PopupPage>();
        readonly object locker = new object();
        internal int animazioni;

        public IReadOnlyList<PopupPage> PopupStack
        {
            get
            {
                lock (locker)
                    return stack.ToList().AsReadOnly();
            }
        }

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            await OnUiThread(() =>
            {
                lock (locker)
                {
                    if (stack.Contains(page))
                        throw new InvalidOperationException("The page is already in the PopupStack");
                    stack.Add(page);
                }
                page.Parent = Application.Current?.MainPage;
                page.SendAppearing();
            });
            // as the real one, the push ends after the page's appearing animation and its hooks
            var fatto = new TaskCompletionSource<bool>();
            System.Threading.Interlocked.Increment(ref animazioni);
            Device.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await page.Apparizione(animate);
                    fatto.SetResult(true);
                }
                catch (Exception e)
                {
                    fatto.SetException(e);
                }
                finally
                {
                    System.Threading.Interlocked.Decrement(ref animazioni);
                }
            });
            await fatto.Task;
        }

        public Task PopAsync(bool animate = true)
        {
            return OnUiThread(() =>
            {
                PopupPage top;
                lock (locker)
                {
                    if (stack.Count == 0)
                        throw new InvalidOperationException("No Page in PopupStack");
                    top = stack[stack.Count - 1];
                }
                Remove(top);
            });
        }

        public Task PopAllAsync(bool animate = true)
        {
            return OnUiThread(() =>
            {
                List<PopupPage> pages;
                lock (locker)
                {
                    if (stack.Count == 0)
                        throw new InvalidOperationException("No Page in PopupStack");
                    pages = stack.ToList();
                }
                // Top first; a page that a Disappearing handler has already removed is skipped.
                for (int i = pages.Count - 1; i >= 0; i--)
                    Remove(pages[i]);
            });
        }

        internal Task RemovePageAsync(PopupPage page)
        {
            return OnUiThread(() => Remove(page));
        }

        // Takes the page off the stack before telling it, so a page already removed (or being
        // removed) is never sent Disappearing a second time.
        void Remove(PopupPage page)
        {
            lock (locker)
            {
                if (!stack.Remove(page))
                    return;
            }
            try
            {
                page.SendDisappearing();
            }
            finally
            {
                page.Parent = null;
            }
        }

        static Task OnUiThread(Action action)
        {
            if (!Device.IsInvokeRequired)
            {
                try
                {
                    action();
                    return Task.CompletedTask;
                }
                catch (Exception e)
                {
                    return Task.FromException(e);
                }
            }
            var done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    action();
                    done.SetResult(true);
                }
                catch (Exception e)
                {
                    done.SetException(e);
                }
            });
            return done.Task;
        }
    }
}
