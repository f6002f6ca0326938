/*
 * Tracks a batch of edition updates and reports when every one has finished.
 * SetEditionCompletedHandling must run once Editions holds the editions that are updating. It
 * counts those with IsUpdating set and subscribes to each one's OperationCompleted. Each
 * completion then runs edition_completed, which collects the edition's activity, counts aborts and
 * counts down the outstanding total. At zero it sets IsUpdateCompleted and saves and reports the
 * gathered activities. AllAborted turns true once the abort count equals the number of editions
 * tracked.
 */
using C1.Tools.LanvaVel.Containers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace C1.Tools.LanvaVel.UserControls
{
    /// <summary>
    /// Interaction logic for InstallActionControl.xaml
    /// </summary>
    public partial class InstallActionControl : UserControl, INotifyPropertyChanged
    {
        public event EventHandler ViewLogClicked;

        public event EventHandler CloseButtonClicked;

        /// <summary>
        /// Event notification of completeness of the operation
        /// </summary>
        public event EventHandler OperationCompleted;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Change-notifying backing flags that the header and the close button bind to once
        /// SetEditionCompletedHandling sets their DataContext.
        /// </summary>
        private bool _isUpdateCompleted;
        private bool _allAborted;
        /// <summary>
        /// removeCount holds the initial number of tracked editions, eventCount the number still
        /// outstanding, and editionToAbortCnt how many completed as aborted.
        /// </summary>
        private int removeCount;
        private int eventCount;
        private int editionToAbortCnt;
        public bool AllAborted
        {
            get { return _allAborted; }
            set
            {
                if (value != _allAborted)
                {
                    _allAborted = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("AllAborted"));
                }
            }
        }

        public bool IsUpdateCompleted
        {
            get { return _isUpdateCompleted; }
            set
            {
                if (_isUpdateCompleted != value)
                {
                    _isUpdateCompleted = value;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsUpdateCompleted"));
                }
            }
        }

        public ObservableCollection<Edition> Editions
        {
            get { return (ObservableCollection<Edition>)GetValue(ActionableEditions); }
            set { SetValue(ActionableEditions, value); }
        }

        /// <summary>
        /// The default collection in the metadata is one instance, shared by every control that
        /// never assigns Editions.
        /// </summary>
        public static readonly DependencyProperty ActionableEditions =
            DependencyProperty.Register(nameof(Editions), typeof(ObservableCollection<Edition>), typeof(InstallActionControl),
                new PropertyMetadata(new ObservableCollection<Edition>()));

        /// <summary>
        /// Filled with one activity per completed edition and replaced with a new list at each
        /// setup, so only the current batch is saved.
        /// </summary>
        List<Activity> activities = new List<Activity>();

        public InstallActionControl()
        {
            InitializeComponent();
        }

        public void SetEditionCompletedHandling()
        {
            // Every counter and flag is reset here, so the method can be called again for a new
            // batch.
            editionToAbortCnt = 0;
            // bind the header and the button to this control
            headrTxtBlk.DataContext = this;
            closeButon.DataContext = this;

            activities = new List<Activity>();

            // reset the checker
            IsUpdateCompleted = false;
            AllAborted = false;

            eventCount = 0;
            // get the count
            if (Editions?.Count > 0)
            {
                foreach (var edition in Editions)
                {
                    if (edition.IsUpdating)
                    {
                        eventCount++;

                        // unbind before binding to prevent possible duplication
                        edition.OperationCompleted -= edition_completed;
                        // Removing the handler before adding it keeps a single subscription when
                        // the same edition is tracked across repeated setups.
                        edition.OperationCompleted += edition_completed;
                    }
                }
            }

            // Fixed copy of the starting total, because eventCount is counted down as editions
            // complete.
            removeCount = eventCount;
        }

        private void edition_completed(object sender, EventArgs e)
        {
            // fire event
            OperationCompleted?.Invoke(this, EventArgs.Empty);

            // Assumes the argument is an OperationArg and the sender an Edition; any other type
            // throws an InvalidCastException here.
            activities.Add(((OperationArg)e).CurrentActivity);

            // Tell if it has been aborted
            if (((Edition)sender).IsAborted)
            {
                editionToAbortCnt++;
            }
            // Just check if one is done and remove it from checker
            eventCount--;

            // Check whether all are done or not when one is complete
            IsUpdateCompleted = eventCount == 0;

            if (IsUpdateCompleted)
            {
                // save the activities when done
                InstallerHelper.SaveActivities(activities);
                // report the activities
                InstallerHelper.ReportActivities(activities);

                // Only if this event is called the final result showing could be refreshed
                OperationCompleted?.Invoke(this, EventArgs.Empty);
            }

            // With two tracked editions that both report IsAborted, the count reaches 2 == 2 and
            // AllAborted is set.
            if (editionToAbortCnt == removeCount)
            {
                AllAborted = true;
            }
        }

        #region CLOSE button,VIEW Log button
        /// <summary>
        /// The button's Tag is expected to hold the Log to show; if the cast fails, the exception
        /// is caught and no event is raised.
        /// </summary>
        private void ViewLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = (Button)sender;
                var tag = button.Tag;
                ViewLogClicked?.Invoke(this, new LogArg() { Log = (Log)tag });
            }
            catch { }
        }

        /// <summary>
        /// Clears the updating and aborted flags on every edition in the collection, including any
        /// that were not tracked, before telling the host to close.
        /// </summary>
        private void Close_Click(object sender, RoutedEventArgs e)
        {
            if (Editions?.Count > 0)
            {
                foreach (var edition in Editions)
                {
                    edition.IsUpdating = false;
                    edition.IsAborted = false;
                }
            }
            CloseButtonClicked?.Invoke(this, EventArgs.Empty);
        }

        #endregion
    }
}
