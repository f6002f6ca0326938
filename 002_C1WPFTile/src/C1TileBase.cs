using C1.Util.Licensing;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace C1.WPF.Tile
{ /// <summary>
  /// The C1TileBase class is an abstract base class managing a tile.
  /// </summary>
  /// <remarks>
  /// 
  /// WPF version equivalent to the C1TileBase control.
  /// 
  /// </remarks>
    [TemplateVisualState(Name = "Disabled", GroupName = "CommonStates")]
    [TemplateVisualState(Name = "Normal", GroupName = "CommonStates")]
    [LicenseProvider]
    public class C1TileBase : C1HeaderedContentControl
    {
        #region Common Visual States Properties
        #region AutomationPeer Methods and Properties
        /// <summary>
        /// The peer is created once and cached; later calls return the same instance.
        /// </summary>
        private AutomationPeer _automationPeer;

        /// <summary>
        /// Implements <see cref="FrameworkElement.OnCreateAutomationPeer()"/>.
        /// </summary>
        /// <returns>
        /// An automation peer for this tile.
        /// </returns>
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            if(_automationPeer == null)
                _automationPeer = AutomationPeerFactory.CreateAutomationPeer(this, typeof(C1TileBase));
            // The factory may yield no peer for this type, in which case the default framework
            // peer is used instead.
            if (_automationPeer == null)
                return base.OnCreateAutomationPeer();

            return _automationPeer;
        }
        #endregion
        #region Implementing ICommandSource

        /// <summary>
        /// An command-like "Click"
        /// </summary>
        public event EventHandler Click;

        /// <summary>
        /// Declared but not read or written by any method of this class.
        /// </summary>
        internal int _clickCount;

        /// <summary>
        /// Timer ticks that C1TileService still lets the tile rest after an animation.
        /// </summary>
        internal int _ticks;

        /// <summary>
        /// Identifies the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.Command"/> dependency property.
        /// </summary>
        /// <returns>
        /// The identifier for the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.Command"/> dependency property.
        /// </returns>
        public static readonly DependencyProperty CommandProperty = 
            DependencyProperty.Register(
                "Command",
                typeof(ICommand),
                typeof(C1TileBase),
                new PropertyMetadata(
                    null,
                    (o, e) => ((C1TileBase)o).OnCommandChanged(e)));

        /// <summary>
        /// Gets or sets the command that is executed when the event is raised through automation or a call to <see cref="M:System.Windows.Controls.Primitives.ButtonBase.OnClick"/> without a user interaction.
        /// </summary>
        /// <returns>
        /// The command that is executed when <see cref="M:System.Windows.Controls.Primitives.ButtonBase.OnClick"/> is called. The default is null.
        /// </returns>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Moves the CanExecuteChanged subscription from the old command to the new one so a
        /// replaced command stops driving this tile's enabled state.
        /// </summary>
        private void OnCommandChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                ((ICommand)e.OldValue).CanExecuteChanged -= OnCanExecuteChanged;
            }
            if (e.NewValue != null)
            {
                ((ICommand)e.NewValue).CanExecuteChanged += OnCanExecuteChanged;
            }
            // Re-evaluates at once so the enabled state matches the new command, including when
            // the command is set to null.
            OnCanExecuteChanged(this, null);

        }

        private void OnCanExecuteChanged(object sender, EventArgs e)
        {
            UpdateCanExecuteState();
        }

        /// <summary>
        /// Identifies the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.CommandParameter"/> dependency property
        /// </summary>
        /// <returns>
        /// The identifier for the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.CommandParameter"/> dependency property.
        /// </returns>
        public static readonly DependencyProperty CommandParameterProperty = 
            DependencyProperty.Register(
                "CommandParameter",
                typeof(object),
                typeof(C1TileBase),
                new PropertyMetadata(
                    null,
                    (o, e) => ((C1TileBase)o).OnCanExecuteChanged(o, null)));

        /// <summary>
        /// Gets or sets the parameter to pass to the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.Command"/> property.
        /// </summary>
        /// <returns>
        /// Parameter to pass to the <see cref="P:System.Windows.Controls.Primitives.ButtonBase.Command"/> property. The default is null.
        /// </returns>
        public object CommandParameter
        {
            get { return GetValue(CommandParameterProperty); }
            set { SetValue(CommandParameterProperty, value); }
        }
        #endregion

        #region Freeze State

        /// <summary>
        /// Identifies the IsFrozen dependency property.
        /// </summary>
        public static readonly DependencyProperty IsFrozenProperty = 
            DependencyProperty.Register(
                "IsFrozen",
                typeof(bool),
                typeof(C1TileBase),
                new PropertyMetadata(
                    false,
                    (o, e) => {
                        var tile = (C1TileBase)o;
                        if ((bool)e.NewValue)
                        {
                            C1TileService.FreezeTile(tile);
                        }
                        else
                        {
                            C1TileService.UnfreezeTile(tile);
                        }
                    }));

        /// <summary>
        /// Gets or sets a value indicating whether the tile is frozen.
        /// </summary>
        /// <remarks>
        /// When the tile is frozen, it does not flip its content automatically.
        /// </remarks>
        public bool IsFrozen
        {
            get { return (bool)GetValue(IsFrozenProperty); }
            set { SetValue(IsFrozenProperty, value); }
        }

        #endregion
        #region 'public C1TileBase()' Constructors and Destructors

        /// <summary>
        /// Remembers the enabled value to restore once the command can execute again; it starts
        /// true so a tile is enabled by default.
        /// </summary>
        bool _isEnabledCore = true;

        /// <summary>
        /// True while a refusing command holds IsEnabled at false.
        /// </summary>
        bool _isCommandDisabled;

        /// <summary>
        /// Initializes a new instance of the 'TileBase' class.
        /// </summary>
        public C1TileBase()
        {
            LicenseHelper.License(typeof(C1TileBase), this);
            // set default style key
            DefaultStyleKey = typeof(C1TileBase);

            // subscribe to loaded and unloaded events
            Loaded += C1TileBase_Loaded;
            Unloaded += C1TileBase_Unloaded;
        }

        #endregion
        #region 'public/protected Methods' Methods

        private void C1TileBase_Loaded(object sender, RoutedEventArgs e)
        {
            OnLoaded();
        }

        private void C1TileBase_Unloaded(object sender, RoutedEventArgs e)
        {
            OnUnloaded();
        }

        /// <summary>
        /// Invoked when the <see cref="E:System.Windows.FrameworkElement.Loaded"/> event occurs.
        /// </summary>
        protected virtual void OnLoaded()
        {
            C1TileService.Register(this);
        }

        /// <summary>
        /// Invoked when the <see cref="E:System.Windows.FrameworkElement.Unloaded"/> event occurs.
        /// </summary>
        /// <remarks>Remove from 'TileService' static timers.</remarks>
        protected virtual void OnUnloaded()
        {
            C1TileService.Unregister(this);
        }

        /// <summary>
        /// Invoked when the control template has been applied.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Captures the enabled value set in markup, unless a refusing command has already
            // forced it false.
            if (!_isCommandDisabled) _isEnabledCore = IsEnabled;
        }

        /// <summary>
        /// Update the current VisualState.
        /// </summary>
        /// <param name="useTransitions">
        /// True to use transitions when updating the VisualState, false to
        /// snap directly to the new visual state.
        /// </param>
        protected void ChangeVisualStateCommon(bool useTransitions)
        {
            // Disabled takes priority; every enabled tile shows Normal, so these are the only two
            // CommonStates the tile enters.
            if (!IsEnabled)
            {
                VisualStateHelper.GoToState(this, "Disabled", useTransitions);
            }
            else
            {
                VisualStateHelper.GoToState(this, "Normal", useTransitions);  
            }
        }

        #region public virtual void UpdateTile()
        /// <summary>
        /// Handles the changes of the contents in all inherited tile type.
        /// </summary>
        /// <remarks>
        /// By implementing this method, derived tile types decide which parts to update.
        /// </remarks>
        public virtual void UpdateTile()
        {
        }
        #endregion

        #endregion
        #region protected void UpdateCanExecuteState()
        /// <summary>
        /// Updates the enabled state and visual state from the command's ability to execute.
        /// </summary>
        protected void UpdateCanExecuteState()
        {
            // With no command the enabled state is left untouched and only the visual state is
            // refreshed.
            if (Command != null)
            {
                RoutedCommand command = Command as RoutedCommand;
                // A RoutedCommand is queried with this tile as target so command bindings up the
                // tree are found; a plain ICommand only gets the parameter.
                if (command != null ? command.CanExecute(CommandParameter, this) : Command.CanExecute(CommandParameter))
                {
                    // Restores the value saved when the command last refused, so an explicitly
                    // disabled tile does not become enabled here.
                    _isCommandDisabled = false;
                    IsEnabled = _isEnabledCore;
                }
                else
                {
                    // Saves the current value before forcing false; a second refusal in a row keeps
                    // the value saved by the first.
                    if (!_isCommandDisabled) _isEnabledCore = IsEnabled;
                    _isCommandDisabled = true;
                    IsEnabled = false;
                }
            }
            ChangeVisualStateCommon(useTransitions: false);
        }
        #endregion

        /// <summary>
        /// Executes the command associated with the button, if 'AutomationTileBaseClick()' is called.
        /// </summary>
        private void ExecuteCommand()
        {
            if (Command != null)
            {
                // Same split as in UpdateCanExecuteState: routed commands need the target element,
                // plain commands do not.
                RoutedCommand executableCommand = Command as RoutedCommand;
                if (executableCommand != null)
                {
                    if (executableCommand.CanExecute(CommandParameter, this))
                    {
                        executableCommand.Execute(CommandParameter, this);
                    }
                }
                else
                {
                    if (Command.CanExecute(CommandParameter))
                    {
                        Command.Execute(CommandParameter);
                    }
                }
            }
        }

        /// <summary>
        /// Position of the last left-button press, relative to this tile, used to tell a click from
        /// a drag.
        /// </summary>
        private Point _clickPoint;

        /// <summary>
        /// Called before the MouseLeftButtonDown event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // Recorded before the base handler runs so the release can be compared with it.
            _clickPoint = e.GetPosition(this);
            base.OnMouseLeftButtonDown(e);
        }

        /// <summary>
        /// Called before the MouseLeftButtonUp event occurs.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Point endPoint = e.GetPosition(this);
            // Manhattan distance under 10 device-independent units counts as a click; for example
            // a move of 6 right and 3 down (total 9) clicks, while 6 and 4 (total 10) does not.
            if (Math.Abs(endPoint.X - _clickPoint.X) + Math.Abs(endPoint.Y - _clickPoint.Y) < 10)
            {
                AutomationTileBaseClick();
            }
        }

        /// <summary>
        /// For automation testing only
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public void AutomationTileBaseClick()
        {
            // Click is raised before the command executes, and it is raised even when the command
            // cannot execute.
            if(Click!=null)
                Click(this, new EventArgs());
            ExecuteCommand();
        }

        /// <summary>
        /// Creates and returns a human-readable string representation of this tile.
        /// </summary>
        /// <returns>A human-readable string representation of this tile.</returns>
        public override string ToString()
        {
            // Only a string header is used as the text; any other header falls back to the default
            // type name.
            if (Header is string)
                return (string)Header;
            return base.ToString();
        }
        #endregion
    }
}
