/*
 * Lets the user activate a license, with either a new key for a chosen product or an old key along
 * with customer and company names. The constructor builds the product list from the
 * "LicenseDescriptions" application resource. The Apply handler reads the inputs on the UI thread
 * and hands them to a background task. Each path finds or writes out a helper executable, runs it
 * elevated and waits for it to exit. It then judges success from a side effect it can observe, and
 * logs an activity and sets ShowSuccess, or sets ShowError with a message. OperationStarted and
 * OperationEnded bracket the work so the host can disable and re-enable its buttons.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using C1.WPF;
using C1.Tools.LanvaVel.Containers;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for LicenseActivateControl.xaml
    /// </summary>
    public partial class LicenseActivateControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        // Fired when started for disabling buttons
        public event EventHandler OperationStarted;

        // Fired when ended for enabling buttons
        public event EventHandler OperationEnded;

        #region Properties

        /// <summary>
        /// Each backing field raises PropertyChanged only when its value actually changes, for the
        /// bindings set up through DataContext = this.
        /// </summary>
        private string _licenseKey;
        private ObservableCollection<SerialKeyType> _serialKeyTypes;
        private string _customerName;
        private string _companyName;
        private bool _showError;
        private bool _showSuccess;
        private string _errorMessage;

        public ObservableCollection<SerialKeyType> SerialKeyTypes
        {
            get { return _serialKeyTypes; }
            set
            {
                if (value != _serialKeyTypes)
                {
                    _serialKeyTypes = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("SerialKeyTypes"));
                }
            }
        }

        public string LicenseKey
        {
            get { return _licenseKey; }
            set
            {
                if (value != _licenseKey)
                {
                    _licenseKey = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LicenseKey"));
                }
            }
        }

        public string CustomerName
        {
            get { return _customerName; }
            set
            {
                if (value != _customerName)
                {
                    _customerName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CustomerName"));
                }
            }
        }

        public string CompanyName
        {
            get { return _companyName; }
            set
            {
                if (value != _companyName)
                {
                    _companyName = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("CompanyName"));
                }
            }
        }

        /// <summary>
        /// Whether to show error or not
        /// </summary>
        public bool ShowError
        {
            get { return _showError; }
            set
            {
                if (value != _showError)
                {
                    _showError = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowError"));
                }
            }
        }

        public bool ShowSuccess
        {
            get { return _showSuccess; }
            set
            {
                if (value != _showSuccess)
                {
                    _showSuccess = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ShowSuccess"));
                }
            }
        }

        /// <summary>
        /// If showError is true,display this message
        /// </summary>
        public string ErrorMessage
        {
            get { return _errorMessage; }
            set
            {
                if (value != _errorMessage)
                {
                    _errorMessage = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("ErrorMessage"));
                }
            }
        }

        #endregion

        public LicenseActivateControl()
        {
            InitializeComponent();
            // Make combobox items related with product file
            string[] perParts = System.Windows.Application.Current.Resources["LicenseDescriptions"].ToString().Split(
                    new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

            SerialKeyTypes = new ObservableCollection<SerialKeyType>();
            // The first entry is the "Select" placeholder, so the combobox always has an initial
            // item.
            SerialKeyTypes.Add(new SerialKeyType() { ProductGuid = "", ProductName = System.Windows.Application.Current.Resources["Select"].ToString() });
            foreach (string part in perParts)
            {
                // A group without a ':' part or a product without '=' throws
                // IndexOutOfRangeException in the constructor.
                string[] products = part.Split(new char[] { ':' }, StringSplitOptions.RemoveEmptyEntries)[1].Split(
                        new char[] { '+' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string product in products)
                {
                    string[] details = product.Split(new char[] { '=' }, StringSplitOptions.RemoveEmptyEntries);
                    // do not add more items with the same GUID to what being selected
                    // to avoid adding someway unsupported serial type to the combobox
                    if (!SerialKeyTypes.Any(a => a.ProductGuid == details[0]))
                    {
                        SerialKeyTypes.Add(new SerialKeyType() { ProductGuid = details[0], ProductName = details[1] });
                    }
                }
            }
            DataContext = this;
        }

        /// <summary>
        /// Values, the panel visibility among them, are read on the UI thread before the background
        /// task starts, because the task must not touch bindings or controls.
        /// </summary>
        private void Button_Apply_Click(object sender, RoutedEventArgs e)
        {
            OperationStarted?.Invoke(this, EventArgs.Empty);

            var key = LicenseKey;
            var name = CustomerName;
            var comp = CompanyName;
            var pro = (SerialKeyType)serialBox.SelectedItem;
            var isOldKey = oldKeyPanel.Visibility == System.Windows.Visibility.Visible;

            // The task is not awaited; its outcome reaches the UI only through ShowSuccess,
            // ShowError and OperationEnded, all of them raised from the task's thread.
            Task task = Task.Factory.StartNew(() =>
            {
                if (isOldKey)
                {
                    ControlOldPanel(key, name, comp);
                }
                else
                {
                    ActivateNewKey(key, pro);
                }
            });
        }

        /// <summary>
        /// Manipulate the new key
        /// </summary>
        /// <param name="key">input key</param>
        /// <param name="product">selected product</param>
        private void ActivateNewKey(string key, SerialKeyType product)
        {
            // The helper under the local data folder is preferred. Throwing when it is missing
            // jumps to the fallback, which uses a copy in the current directory and writes it from
            // embedded resource bytes if absent.
            string C1SerialNumReg = "";
            // Scan all the controlpanel searching for the ai.exe(still keep name AI for compatibility
            string parentFolder = Path.Combine(Utilities.GetLocalDataFolder(), "Composite");
            try
            {
                C1SerialNumReg = Path.Combine(new string[] { parentFolder, "bin", "ai.exe" });
                if (!File.Exists(C1SerialNumReg))
                {
                    throw new Exception();
                }
            }
            catch
            {
                // Use default instead,if fail
                C1SerialNumReg = Path.Combine(Environment.CurrentDirectory, "ai.exe");
                if (!File.Exists(C1SerialNumReg))
                {
                    File.WriteAllBytes(C1SerialNumReg, Properties.Resources.ResourceBytes18);
                }
            }

            // The product's SoftwareVersion.txt file is the only evidence of success. Its
            // last-write ticks are taken before the helper runs and compared afterwards.
            var editionData = Path.Combine(parentFolder, product.ProductGuid, "SoftwareVersion.txt");
            var lastWriteTime = new FileInfo(editionData).LastWriteTime.Ticks;

            // Use for message process
            try
            {
                // The key is passed through QuoteArgument so that spaces, quotes and backslashes
                // reach the helper as one argument.
                string arguments = string.Format("//s {0} {1} /wirn", product.ProductGuid, QuoteArgument(key));
                Process aiProcess = new Process();
                // Shell execution with the "runas" verb asks for elevation; if the user declines,
                // Start throws and the catch below shows that message.
                ProcessStartInfo sinfo = new ProcessStartInfo()
                {
                    FileName = C1SerialNumReg,
                    CreateNoWindow = true,
                    UseShellExecute = true,
                    Arguments = arguments,
                    Verb = "runas"
                };
                aiProcess.StartInfo = sinfo;
                aiProcess.Start();
                // Blocks the background thread until the helper exits; the UI thread stays free.
                aiProcess.WaitForExit();
                aiProcess.Dispose();

                // The write time is read again only after a further two-second pause.
                Thread.Sleep(2000);

                var afterWriteTime = new FileInfo(editionData).LastWriteTime.Ticks;

                // Unchanged ticks, including the case of a file that did not exist before or
                // after, count as failure and show the "UpdateFail" resource text.
                if (afterWriteTime == lastWriteTime)
                {
                    throw new Exception(System.Windows.Application.Current.Resources["UpdateFail"].ToString());
                }
                LogActivity(product.ProductName);
                ShowSuccess = true;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                ShowError = true;
            }

            // Raised on both success and failure, but an exception thrown before the try block,
            // such as a failed resource write, ends the task without it.
            OperationEnded?.Invoke(this, EventArgs.Empty);
        }

        private void ControlOldPanel(string key, string name, string company)
        {
            string extract = "";
            // Scan all the paths for one that is present
            try
            {
                // Same lookup as for the new-key helper: prefer the copy under the local data
                // folder, else use or write one in the current directory.
                extract = System.IO.Path.Combine(new string[] { Utilities.GetLocalDataFolder(), "ProductActivation", "RegWiz.exe" });
                if (!File.Exists(extract))
                {
                    throw new Exception();
                }
            }
            catch
            {
                // Use default controlanel instead,if fail
                extract = System.IO.Path.Combine(Environment.CurrentDirectory, "RegWiz.exe");
                if (!File.Exists(extract))
                {
                    File.WriteAllBytes(extract, Properties.Resources.ResourceBytes7);
                }
            }

            // Success is judged by whether the number of installed editions differs after the
            // helper runs.
            int originCount = InstallerHelper.GetInstalledEditions().Length;
            // Use for message process
            try
            {
                string arguments = string.Format("/register {0} /name:{1} /company:{2}", QuoteArgument(key), QuoteArgument(name), QuoteArgument(company));
                Process aiProcess = new Process();
                ProcessStartInfo sinfo = new ProcessStartInfo()
                {
                    FileName = extract,
                    CreateNoWindow = true,
                    UseShellExecute = true,
                    Arguments = arguments,
                    Verb = "runas"
                };
                aiProcess.StartInfo = sinfo;
                aiProcess.Start();
                aiProcess.WaitForExit();
                aiProcess.Dispose();

                Thread.Sleep(2000);

                // Any change in the count, up or down, is taken as success; an equal count shows
                // the "UpdateFail" text.
                if (InstallerHelper.GetInstalledEditions().Length == originCount)
                {
                    throw new Exception(System.Windows.Application.Current.Resources["UpdateFail"].ToString());
                }
                // Only the first two characters of the key are logged, followed by "***"; a key
                // shorter than two characters throws here, after the helper has already run, and
                // the error panel shows that exception's message.
                LogActivity(key.Substring(0, 2) + "***");
                ShowSuccess = true;
            }
            catch (Exception e)
            {
                ErrorMessage = e.Message;
                ShowError = true;
            }
            OperationEnded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the usual Windows command-line quoting: backslashes that come before a quote are
        /// doubled and the quote is escaped, and trailing backslashes are doubled so they do not
        /// escape the closing quote. For example, a"b becomes "a\"b", C:\dir\ becomes "C:\dir\\",
        /// and null becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", "$1$1");
            return "\"" + escaped + "\"";
        }

        /// <summary>
        /// Saves a single Activate entry with a fresh GUID and the local time in ticks. The Edition
        /// field holds the product name for new keys and the masked key for old ones.
        /// </summary>
        private void LogActivity(string edition)
        {
            InstallerHelper.SaveActivities(new List<Activity>()
                {
                    new Activity()
                    {
                        ID = Guid.NewGuid().ToString(),
                        Type = (int)ActivityType.Activate,
                        Edition = edition,
                        Time = DateTime.Now.Ticks
                    }
                });
        }

        /// <summary>
        /// Both close handlers clear only their own flag, so the error and success panels are
        /// dismissed separately.
        /// </summary>
        private void ErrorControl_CloseButtonClicked(object sender, EventArgs e)
        {
            // hide the error panel
            ShowError = false;
        }

        private void SuccessControl_CloseButtonClicked(object sender, EventArgs e)
        {
            // hide the success panel
            ShowSuccess = false;
        }
    }
}
