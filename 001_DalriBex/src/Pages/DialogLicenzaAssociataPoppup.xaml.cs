/*
 * Shows a popup listing the app's associated licences, where the user either picks one or leaves.
 * Each time the page appears it creates a new completion source and binds the list. When the page
 * disappears that source completes, so callers awaiting PopupClosedTask resume and read result,
 * which is never set by the exit button.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Extensions;

namespace DalriBex.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DialogLicenzaAssociataPoppup : PopupPage
    {
        TaskCompletionSource<bool> taskCompletionSource;
        public Task PopupClosedTask => taskCompletionSource.Task;
        public CmpLicenzeAssociate result;

        public DialogLicenzaAssociataPoppup()
        {
            InitializeComponent();
            CloseWhenBackgroundIsClicked = false;
            FrameContainer.BackgroundColor = App.BackgroundColorGet();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // A fresh source is created on every appearance so each showing gets its own task,
            // which means PopupClosedTask should only be read after the page has appeared.
            taskCompletionSource = new TaskCompletionSource<bool>();

            try
            {
                LicenzeAssociateList.ItemsSource = App.LicenzeAssociate; 
            }
            catch(Exception ex)
            {

            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            taskCompletionSource.SetResult(true);
        }

        async void ClosePopup()
        {
            await PopupNavigation.Instance.PopAsync(true);
        }

        private void EsciButton_Clicked(object sender, EventArgs e)
        {
            ClosePopup();
        }

        private void LicenzeAssociateList_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // Storing the pick and then closing makes result ready before the disappearance
            // completes PopupClosedTask.
            result = (CmpLicenzeAssociate)e.SelectedItem;

            ClosePopup(); 
        }
    }
}
