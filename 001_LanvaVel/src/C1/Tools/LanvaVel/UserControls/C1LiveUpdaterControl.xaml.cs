/*
 * Downloads a file from a URL into memory, writes it to a target path, and reports progress and
 * outcome through change-notifying properties bound in XAML. DownloadZip sets the header and calls
 * StartDownload, which resets the flags, turns the downloader's callback into a percentage, and
 * ends in either success or error. Abort cancels and stops the shared downloader field, then takes
 * the same close path as the success view, clearing both flags and raising CloseDisplay.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using C1.Tools.LanvaVel.Containers;

namespace C1.Tools.LanvaVel.UserControls
{
	/// <summary>
	/// Interaction logic for C1LiveUpdaterControl.xaml
	/// </summary>
	public partial class C1LiveUpdaterControl : UserControl, INotifyPropertyChanged
	{
		public C1LiveUpdaterControl()
		{
			InitializeComponent();

			// Bindings inside mainGrid resolve against this control's properties, which is why
			// each setter raises PropertyChanged.
			mainGrid.DataContext = this;
		}

		public bool DisplayAbort
		{
			get { return _displayAbort; }
			set
			{
				if (_displayAbort != value)
				{
					_displayAbort = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("DisplayAbort"));
				}
			}
		}
		public bool IsError
		{
			get { return _isError; }
			set
			{
				if (value != _isError)
				{
					_isError = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsError"));
				}
			}
		}
		public bool IsSuccess
		{
			get { return _isSuccess; }
			set
			{
				if (value != _isSuccess)
				{
					_isSuccess = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsSuccess"));
				}
			}
		}
		public bool IsAborted
		{
			get { return _isAborted; }
			set
			{
				if (value != _isAborted)
				{
					_isAborted = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("IsAborted"));
				}
			}
		}
		/// <summary>
		/// To Get or Set the ActionProgress Value.
		/// </summary>
		public int ActionProgress
		{
			get { return _actionProgress; }
			set
			{
				if (value != _actionProgress)
				{
					_actionProgress = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("ActionProgress"));
				}
			}
		}
		/// <summary>
		/// To Get or Set the Header Text of the Control.
		/// </summary>
		public string HeaderText
		{
			get { return _headerText; }
			set
			{
				if (value != _headerText)
				{
					_headerText = value;
					if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("HeaderText"));
				}
			}
		}

		public void DownloadZip(DownloadFileLiveArg fileArg)
		{
			// Uses the DownloadInProgress application resource as a format string, filled with the
			// target's file name without its folder.
			HeaderText = string.Format(Application.Current.Resources["DownloadInProgress"].ToString(), Path.GetFileName(fileArg.TargetPath));
			StartDownload(fileArg);
		}

		private void StartDownload(DownloadFileLiveArg arg)
		{
			try
			{
				// Clears the previous outcome and shows the abort button before a new attempt.
				IsError = IsSuccess = IsAborted = false;
				ActionProgress = 0;
				DisplayAbort = true;
				downloader = new Downloader { DownloadCancelled = false };
				byte[] bytesDownloadData;

				downloader.Download(arg.Url, (bytesDownloaded, totalBytesToDownload, userToken) =>
				{
					// Rounded whole percentage; for example, 512 of 2048 bytes gives 25.
					ActionProgress = Convert.ToInt32(Convert.ToDouble(bytesDownloaded) / Convert.ToDouble(totalBytesToDownload) * 100.00);
				}, null, out bytesDownloadData);
				// Missing data or an empty array counts as failure and is handled by the catch
				// below.
				if (bytesDownloadData == null || bytesDownloadData.Length == 0)
				{
					throw new Exception();
				}

				DisplayAbort = false;
				File.WriteAllBytes(arg.TargetPath, bytesDownloadData);
				IsError = false;
				IsSuccess = true;
			}
			catch (Exception)
			{
				// Any failure, including the file write, lands here.
				IsError = true;
				IsSuccess = false;
			}
		}

		private void SuccessControl_CloseButtonClicked(object sender, EventArgs e)
		{
			IsError = false;
			IsSuccess = false;

			if (CloseDisplay != null)
			{
				CloseDisplay(this, EventArgs.Empty);
			}
		}

		private void AbortButton_Click(object sender, RoutedEventArgs e)
		{
			// The cancel flag is set before Stop is called, and the close handler is then reused
			// with null arguments that it never reads.
			this.downloader.DownloadCancelled = true;
			IsAborted = true;

			this.downloader.Stop();

			this.SuccessControl_CloseButtonClicked(null, null);
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler CloseDisplay;
		/// <summary>
		/// Exists before any download so the abort handler has an instance, and StartDownload
		/// replaces it on each run.
		/// </summary>
		private Downloader downloader = new Downloader();
		private string _headerText;
		private bool _displayAbort = true;
		private bool _isError;
		private bool _isSuccess;
		private bool _isAborted;
		private int _actionProgress;
	}
}
