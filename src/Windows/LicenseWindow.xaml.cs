/*
 * Shows the licence state and lets the user activate with an email and key or deactivate the
 * current licence. WindowModel holds every bound value. Window_Loaded fills it from the stored
 * licence flag and only then makes it the DataContext. Activation checks the inputs, clears old
 * error flags, waits on the licence service, and then either reloads the data or raises the error
 * flags matching the result. Deactivation asks for confirmation, calls the service, and resets the
 * local activation data only when the call returns a value. isProcessing is set around both calls.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using TextExp.Datas;
using TextExp.Datas.ISV;
using TextExp.Properties;
using TextExp.Services;

namespace TextExp.Windows {
    public partial class LicenseWindow : Window {
        /// <summary>
        /// Each setter passes its property name as a string to SetProperty, and that name must stay
        /// equal to the binding path used by the view.
        /// </summary>
        public class WindowModel : ObservableObject {
            private String _licensedTo = "";
            private String _expirationDate = "";
            private String _keyEmail = "";
            private String _keyKey = "";
            private bool _isProcessing = false;
            private bool _isErrorActivation = false;
            private bool _isErrorKeyNotFound = false;
            private bool _isErrorKeyExpired = false;
            private int _selectedTab = 0;

            public String licensedTo { get { return _licensedTo; } set { SetProperty(ref _licensedTo, value, "licensedTo"); } }
            public String expirationDate { get { return _expirationDate; } set { SetProperty(ref _expirationDate, value, "expirationDate"); } }
            public String keyEmail { get { return _keyEmail; } set { SetProperty(ref _keyEmail, value, "keyEmail"); } }
            public String keyKey { get { return _keyKey; } set { SetProperty(ref _keyKey, value, "keyKey"); } }
            public bool isProcessing { get { return _isProcessing; } set { SetProperty(ref _isProcessing, value, "isProcessing"); } }
            public bool isErrorActivation { get { return _isErrorActivation; } set { SetProperty(ref _isErrorActivation, value, "isErrorActivation"); } }
            public bool isErrorKeyNotFound { get { return _isErrorKeyNotFound; } set { SetProperty(ref _isErrorKeyNotFound, value, "isErrorKeyNotFound"); } }
            public bool isErrorKeyExpired { get { return _isErrorKeyExpired; } set { SetProperty(ref _isErrorKeyExpired, value, "isErrorKeyExpired"); } }
            public int selectedTab { get { return _selectedTab; } set { SetProperty(ref _selectedTab, value, "selectedTab"); } }

            /// <summary>
            /// Empty checks come first because Regex.IsMatch throws on a null input. Both patterns
            /// come from the resource file.
            /// </summary>
            public bool isReadyForActivation() {
                if (string.IsNullOrEmpty(keyEmail)) return false;
                if (string.IsNullOrEmpty(keyKey)) return false;
                if (!Regex.IsMatch(keyKey, TextExp.Properties.Resources.Regex_Key)) return false;
                if (!Regex.IsMatch(keyEmail, TextExp.Properties.Resources.Regex_Email)) return false;
                return true;
            }

            public void reloadData() {
                // Clears the typed email and key on every reload, so a successful activation
                // leaves the form blank.
                keyEmail = keyKey = "";

                // When the stored flag says the product is licensed, tab 1 is selected and the
                // owner is shown as the name followed by the email in parentheses. Otherwise tab 0
                // is selected and both labels are cleared.
                if (MainViewModel.Instance.LoadFlagFromSettings()) {
                    selectedTab = 1;
                    licensedTo = LicenseService.GetInstance().ActivationData.KeyData.Owner.Name + " (" + LicenseService.GetInstance().ActivationData.KeyData.Owner.Email + ")";
                    // Only a LIFETIME licence sets expirationDate. Any other type keeps whatever
                    // value the field already held.
                    if ("LIFETIME" == LicenseService.GetInstance().ActivationData.KeyData.LicenseType) {
                        expirationDate = TextExp.Properties.Resources.Text_ExpirationDateLifetime;
                    }
                } else {
                    licensedTo = "";
                    expirationDate = "";
                    selectedTab = 0;
                }
            }
        }

        /// <summary>
        /// Created with the window, but DataContext is assigned only after reloadData, so bindings
        /// first see the loaded values.
        /// </summary>
        public WindowModel ViewModel { get; set; } = new WindowModel();

        public LicenseWindow() {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e) {
            ViewModel.reloadData();
            this.DataContext = ViewModel;
        }

        private void ActivateButton_Click(Object sender, RoutedEventArgs e) {
            // Invalid input returns silently without setting any error flag.
            if (!ViewModel.isReadyForActivation()) return;

            // Resets all three flags so an error from an earlier attempt does not persist into
            // this one.
            ViewModel.isErrorActivation =
            ViewModel.isErrorKeyExpired =
            ViewModel.isErrorKeyNotFound = false;

            ViewModel.isProcessing = true;

            // Sends the executing assembly's version and the app code name with the credentials.
            // .Result blocks this handler until the service call finishes.
            var response = LicenseService.ActivateAsync(ViewModel.keyEmail, ViewModel.keyKey, Assembly.GetExecutingAssembly().GetName().Version.ToString(), TextExp.Properties.Resources.AppCodeName).Result;
            if (response != null) {
                if (response.Success) {
                    // A successful response with any other result leaves the view unchanged.
                    if (response.Result == ActivationResponse.ActivationResults.ActivationOK) {
                        ViewModel.reloadData();
                    }
                } else {
                    if (response.Result == ActivationResponse.ActivationResults.InvalidEmailOrProductKey) {
                        // The general activation flag is set together with the specific one, so
                        // the view can show a common error area plus the precise reason.
                        ViewModel.isErrorActivation = ViewModel.isErrorKeyNotFound = true;
                    } else if (response.Result == ActivationResponse.ActivationResults.KeyExpired) {
                        ViewModel.isErrorActivation = ViewModel.isErrorKeyExpired = true;
                    } else if (response.Result == ActivationResponse.ActivationResults.ActivationsLimit) {
                        // When the activation limit is reached, a modal ManageSnippetsWindow owned
                        // by this window is given the returned activations. The handler continues
                        // only after it closes.
                        new ManageSnippetsWindow() {
                            Owner = this,
                            Snippets = response.Activations
                        }.ShowDialog();
                    } else {
                        Console.WriteLine("ERROR");
                    }
                }
            }

            // Reached on every non-throwing path, including a null response, so the busy state is
            // always cleared afterwards.
            ViewModel.isProcessing = false;
        }

        private void DeactivateButton_Click(object sender, RoutedEventArgs e) {
            // Yes is the default button of the confirmation.
            if (MessageBox.Show(TextExp.Properties.Resources.Question_DeactivateLicense, TextExp.Properties.Resources.AppName, MessageBoxButton.YesNo, MessageBoxImage.Question, MessageBoxResult.Yes) == MessageBoxResult.Yes) {
                ViewModel.isProcessing = true;
                // Sends the device id and current key data. Local activation data is reset and the
                // view reloaded only when the result has a value; otherwise the licence stays
                // shown as active.
                if (LicenseService.DeactivateAsync(LicenseService.GetInstance().GetDeviceId(), LicenseService.GetInstance().ActivationData.KeyData).Result.HasValue) {
                    LicenseService.GetInstance().ResetActivationData();
                    ViewModel.reloadData();
                }
                ViewModel.isProcessing = false;
            }
        }

        private void Window_KeyUp(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                Close();
            }
            if (e.Key == Key.Return) {
                // Return activates only while the email or key box has focus, so pressing Return
                // on another control does not start an activation.
                if (emailTextBox.IsFocused || keyTextBox.IsFocused) {
                    ActivateButton_Click(sender, null);
                }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e) {
            this.Close();
        }

        private void SupportLink_MouseUp(object sender, MouseButtonEventArgs e) {
            AppLauncher.OpenUrl(TextExp.Properties.Resources.UrlSupport);
        }

        /// <summary>
        /// Setting DialogResult to false closes a window shown with ShowDialog and reports a cancel
        /// to the caller.
        /// </summary>
        private void Window_KeyDown(object sender, KeyEventArgs e) {
            if (e.Key == Key.Escape) {
                DialogResult = false;
            }
        }

        /// <summary>
        /// Pressing the left button on the pages, where this handler is hooked, starts a drag, so
        /// the window can be moved; DragMove needs the left button down.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e) {
            this.DragMove();
        }

        /// <summary>
        /// Opens the order page whose address is kept in the resource file.
        /// </summary>
        private void OrderLink_MouseUp(object sender, MouseButtonEventArgs e) {
            AppLauncher.OpenUrl(TextExp.Properties.Resources.UrlOrder);
        }
    }
}
