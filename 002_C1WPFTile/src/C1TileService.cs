using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace C1.WPF.Tile
{
    /// <summary>
    /// Provides the members of all tile.
    /// </summary>
    public static class C1TileService
    {
        // Tile update
        private static int _maxAnimationNumber = 1;

        /// <summary>
        /// The UpdateInterval property defines how long it takes to select one or more new tile(s) for animation.
        /// </summary>
        private static TimeSpan _interval = TimeSpan.FromSeconds(5);
        /// <summary>
        /// This counts 500 ms units, not milliseconds. The default 5 s gives 10 units, so each
        /// later tick is a random 0.5 to 5 s away.
        /// </summary>
        private static int _unitTimeDuration = 10; // it's (UnitTimeDuration * 500)
        /// <summary>
        /// Each UI thread gets its own tile lists, timer and Random, because a DispatcherTimer runs
        /// on the dispatcher of the thread that created it. Init runs once per thread.
        /// </summary>
        [ThreadStatic] private static List<WeakReference> _tiles;
        [ThreadStatic] private static List<WeakReference> _frozenTiles;
        [ThreadStatic] private static List<WeakReference> _surfaceTiles;
        [ThreadStatic] private static System.Windows.Threading.DispatcherTimer _timer;
        [ThreadStatic] private static Random _random;

        /// <summary>
        /// Gets or sets the maximum number of live tiles that can be animated at one time.
        /// </summary>
        public static int MaxAnimationNumber
        {
            get
            {
                return _maxAnimationNumber;
            }
            set
            {
                _maxAnimationNumber = value;
                StartTimer();
            }
        }

        /// <summary>
        /// The UpdateInterval property defines how long it takes to select one or more new tile(s) for animation.
        /// </summary>
        public static TimeSpan UpdateInterval
        {
            get
            {
                return _interval;
            }
            set
            {
                // The division truncates. For example, 1.2 s gives 2 units, and anything under 500
                // ms gives 0 units. With 0 units, Random.Next(1, 1) returns 1, so ticks fall every
                // 500 ms.
                _interval = value;

                // Update _unitTimeDuration
                _unitTimeDuration = (int)(value.TotalMilliseconds / 500);
                StartTimer();
            }
        }

        /// <summary>
        /// _random serves as the per-thread marker that the lists and timer exist.
        /// </summary>
        private static void Init()
        {
            // Initialize invisible tile list and timer
            if (_random == null)
            {
                _tiles = new List<WeakReference>();
                _frozenTiles = new List<WeakReference>();
                _surfaceTiles = new List<WeakReference>();

                _random = new Random();
                _timer = new System.Windows.Threading.DispatcherTimer();
                _timer.Tick += TimerTick;
                StartTimer();
            }
        }



        /// <summary>
        /// Gets a value indicating whether to preserve pointer capture when target has released by others.
        /// </summary>
        /// <param name="obj"> The target object. </param>
        /// <returns> A value indicating whether to preserve pointer capture when target has released by others. </returns>
        public static bool GetPreservePointerCapture(FrameworkElement obj) {
            return (bool)obj.GetValue(PreservePointerCaptureProperty);
        }

        /// <summary>
        /// Specifies whether to preserve pointer capture when target has released by others.
        /// </summary>
        /// <param name="obj"> The target object. </param>
        /// <param name="value"> Specified value to preserve pointer capture. </param>
        public static void SetPreservePointerCapture(FrameworkElement obj, bool value) {
            obj.SetValue(PreservePointerCaptureProperty, value);
        }

        /// <summary>
        /// Identifies the PreservePointerCapture dependency property.
        /// </summary>
        public static readonly DependencyProperty PreservePointerCaptureProperty =
            DependencyProperty.RegisterAttached("PreservePointerCapture", typeof(bool), typeof(C1TileService), new PropertyMetadata(false));




        /// <summary>
        /// Gets a value indicating whether turn on the pointer down animation.
        /// </summary>
        /// <param name="obj"> The target object. </param>
        /// <returns> A value indicating whether turn on the pointer down animation. </returns>
        public static bool GetPointerDownAnimation(FrameworkElement obj) {
            return (bool)obj.GetValue(PointerDownAnimationProperty);
        }

        /// <summary>
        /// Specifies whether to turn on the pointer down animation.
        /// </summary>
        /// <param name="obj"> The target object. </param>
        /// <param name="value"> Specified value to new pointer down animation. </param>
        public static void SetPointerDownAnimation(FrameworkElement obj, bool value) {
            obj.SetValue(PointerDownAnimationProperty, value);
        }

        /// <summary>
        /// Identifies the PointerDownAnimation dependency property.
        /// </summary>
        public static readonly DependencyProperty PointerDownAnimationProperty =
            DependencyProperty.RegisterAttached("PointerDownAnimation", typeof(bool), typeof(C1TileService),
            new PropertyMetadata(false, new PropertyChangedCallback(OnPointerDownAnimationChanged)));

        private static void OnPointerDownAnimationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            var target = d as FrameworkElement;
            if (target != null) {
                if ((bool)e.NewValue) {
                    // Passing true for handledEventsToo makes the press fire even when a child
                    // element has already marked the event handled.
                    target.AddHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPointerDown), true);
                }
                else {
                    RemovePointerDownAnimationHandler(target);
                }
            }
        }

        private static void RemovePointerDownAnimationHandler(FrameworkElement target) {
            if (target != null) {
                // RemoveHandler matches by method and target, so a new delegate instance removes
                // the one added earlier.
                target.RemoveHandler(ListBoxItem.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnPointerDown));
                target.MouseLeftButtonUp -= OnPointerRelease;
                target.MouseMove -= OnPointerMove;
                target.LostMouseCapture -= OnLostMouseCapture;

                // Remove pointer down animation
                if (target.Resources.Contains(_sbName)) {
                    (target.Resources[_sbName] as Storyboard).Stop();
                    // The marker entry is added together with the storyboard, and both are removed
                    // only as a pair.
                    if (target.Resources.Contains(_sbRemovedName)) {
                        target.Resources.Remove(_sbName);
                        target.Resources.Remove(_sbRemovedName);
                    }
                }

                target.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Stop pointer down animation on selected target.
        /// </summary>
        public static void StopPointerAnimation(FrameworkElement target) {
            // The press point is shared by all elements and is reset on every stop.
            _pointDownPoint = new Point();
            if(target != null) {
                target.MouseLeftButtonUp -= OnPointerRelease;
                target.MouseMove -= OnPointerMove;
                target.LostMouseCapture -= OnLostMouseCapture;

                // Remove pointer down animation
                if (target.Resources.Contains(_sbName)) {
                    (target.Resources[_sbName] as Storyboard).Stop();
                    if (target.Resources.Contains(_sbRemovedName)) {
                        target.Resources.Remove(_sbName);
                        target.Resources.Remove(_sbRemovedName);
                    }
                }

                // With PreservePointerCapture set, the element keeps mouse capture after the
                // shrink effect ends.
                if (!GetPreservePointerCapture(target)) {
                    target.ReleaseMouseCapture();
                }
            }
        }

        private static int _pointerDownStoryboardDuration = 30;
        private static int _pointerDownStoryboardSizeChange = 6;
        private static readonly string _sbName = "PointerDownAnimation";
        private static readonly string _sbRemovedName = "removePointerDownStoryboard";
        private static Point _pointDownPoint;

        private static void OnPointerDown(object target, MouseButtonEventArgs e) {
            FrameworkElement e1 = target as FrameworkElement;
            if (e1 != null) {
                // This clears any earlier subscriptions and storyboard first, so a repeated press
                // does not attach handlers twice.
                StopPointerAnimation(e1);
                var p = e.GetPosition(e1);
                var centerPoint = new Point(e1.ActualWidth / 2, e1.ActualHeight / 2);
                Storyboard sb = null;
                if (!e1.Resources.Contains(_sbName)) {
                    sb = new Storyboard();
                    e1.Resources.Add(_sbName, sb);
                    e1.Resources.Add(_sbRemovedName, true);

                    // Create transform for Point down animation
                    var diffOldX = p.X - centerPoint.X;
                    var diffOldY = p.Y - centerPoint.Y;
                    // Any other transform is replaced, because the storyboard animates ScaleX and
                    // ScaleY of a ScaleTransform.
                    if (e1.RenderTransform == null || !(e1.RenderTransform is ScaleTransform)) {
                        e1.RenderTransform = new ScaleTransform();
                    }
                    (e1.RenderTransform as ScaleTransform).CenterX = centerPoint.X;
                    (e1.RenderTransform as ScaleTransform).CenterY = centerPoint.Y;

                    // Width animation
                    DoubleAnimation da = new DoubleAnimation();
                    // The element shrinks to 95% of its size over 100 ms, scaled about its centre.
                    da.To = 0.95;
                    da.From = 1;
                    da.Duration = new Duration(TimeSpan.FromMilliseconds(100));
                    Storyboard.SetTarget(da, e1);
                    Storyboard.SetTargetProperty(da, new PropertyPath("(UIElement.RenderTransform).ScaleX", Array.Empty<object>()));
                    sb.Children.Add(da);

                    // Height animation
                    DoubleAnimation da2 = new DoubleAnimation();
                    da2.To = 0.95;
                    da2.From = 1;
                    da2.Duration = new Duration(TimeSpan.FromMilliseconds(100));
                    Storyboard.SetTarget(da2, e1);
                    Storyboard.SetTargetProperty(da2, new PropertyPath("(UIElement.RenderTransform).ScaleY", Array.Empty<object>()));
                    sb.Children.Add(da2);
                }
                else {
                    // Get touch animation from cache if owner has, instead of to instance new Storyboard.
                    sb = e1.Resources[_sbName] as Storyboard;
                }  

                // Mouse capture makes the release and move events arrive even when the pointer
                // leaves the element.
                e1.CaptureMouse();
                e1.MouseLeftButtonUp += OnPointerRelease;
                e1.LostMouseCapture += OnLostMouseCapture;
                e1.MouseMove += OnPointerMove;

                // Direct point by horizontal direction.
                _pointDownPoint = e.GetPosition(e1);
                sb.Begin();
            }
        }

        /// <summary>
        /// Losing capture to another element ends the shrink effect.
        /// </summary>
        private static void OnLostMouseCapture(object sender, MouseEventArgs e) {
            StopPointerAnimation(sender as FrameworkElement);
        }

        private static void OnPointerMove(object sender, MouseEventArgs e) {
            FrameworkElement e1 = sender as FrameworkElement;
            if (e1 != null) {

                var p = e.GetPosition(e1);
                // The threshold is 5% of the width, or 10 px when the width is 0 or NaN. For
                // example, a 200 px wide tile cancels once the pointer has moved 10 px by the sum
                // of X and Y distance.
                double newDim = !double.IsNaN(e1.ActualWidth) && e1.ActualWidth != 0 ? e1.ActualWidth * 0.05 : 10;
                if (Math.Abs(p.X - _pointDownPoint.X) + Math.Abs(p.Y - _pointDownPoint.Y) < newDim) {
                    return;
                }
                StopPointerAnimation(e1);
            }
        }

        private static void OnPointerRelease(object sender, MouseButtonEventArgs e) {
            StopPointerAnimation(sender as FrameworkElement);
        }

        /// <summary>
        /// TimerTick event.
        /// </summary>
        private static void TimerTick(object sender, object e)
        {
            // The timer is stopped here and restarted at the end with a new random interval. A
            // tick that returns early leaves it stopped until StartTimer is called again.
            _timer.Stop();
            // The loop runs backwards so RemoveAt does not shift entries that have not been
            // visited yet.
            for (int i = _surfaceTiles.Count - 1; i >= 0 ; i--)
            {
                var tile = _surfaceTiles[i].Target as C1TileBase;
                // A tile collected without being unregistered is dropped.
                if (tile == null) { _surfaceTiles.RemoveAt(i); continue; }
                tile._ticks--;
                if(tile._ticks == 0) {
                    _tiles.Add(_surfaceTiles[i]);
                    _surfaceTiles.RemoveAt(i);
                }
            }

            // Random give ticks to tiles
            if (_tiles.Count > 0)
            {
                // The upper bound of Random.Next is exclusive, so 1 to MaxAnimationNumber tiles
                // are animated on each tick.
                int currentNumber = _random.Next(1, MaxAnimationNumber + 1);
                for (int j = 0; j < currentNumber && _tiles.Count > 0; j++)
                {
                    int currentIndex = _random.Next(_tiles.Count);
                    var tile = _tiles[currentIndex].Target as C1TileBase;
                    if (tile == null) { _tiles.RemoveAt(currentIndex); continue; }
                    tile.UpdateTile();
                    // An animated tile rests for two ticks in _surfaceTiles before it can be
                    // picked again.
                    tile._ticks = 2;

                    _surfaceTiles.Add(_tiles[currentIndex]);
                    _tiles.RemoveAt(currentIndex);
                }
            }
            else if(_surfaceTiles.Count == 0)
            {
                // No tile is waiting or resting, so the timer stays stopped.
                return;
            }

            // Reset next tick
            _timer.Interval = TimeSpan.FromMilliseconds(_random.Next(1, _unitTimeDuration + 1) * 500); 
            _timer.Start();
        }

        /// <summary>
        /// Register tile object to service
        /// </summary>
        /// <param name="tile">C1Tile instance</param>
        public static void Register(C1TileBase tile) {
            if (IsDesignMode) {
                return;
            }

            Init();

            // Tiles that are already frozen never enter the animation rotation until they are
            // unfrozen.
            if (tile.IsFrozen) {
                AddTo(_frozenTiles, tile);
            }
            else {
                AddTo(_tiles, tile);
            }

            StartTimer();
        }

        private static bool IsDesignMode {
            get {
                // Design mode is queried through a throwaway element so the service does nothing
                // inside a designer.
                return DesignerProperties.GetIsInDesignMode(new TextBlock());
            }
        }

        /// <summary>
        /// Unregister tile object to service
        /// </summary>
        /// <param name="tile">C1Tile instance</param>
        public static void Unregister(C1TileBase tile)
        {
            // Without Init on this thread the lists are null, so there is nothing to remove.
            if(_random != null) { // _random is not null unless 'init' function has never be called
                RemoveFrom(_tiles, tile);
                RemoveFrom(_frozenTiles, tile);
                RemoveFrom(_surfaceTiles, tile);
            }
        }

        private static void RemoveFrom(List<WeakReference> list, C1TileBase tile)
        {
            for (int i = 0; i < list.Count; i++) {
                // This is a reference comparison, and only the first match is removed. AddTo keeps
                // each tile at most once per list.
                if(list[i].Target == tile) {
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        private static void AddTo(List<WeakReference> list, C1TileBase tile)
        {
            // Dead weak references are pruned during the scan. The scan runs backwards so removals
            // stay safe, and it returns early if the tile is already listed, which keeps
            // duplicates out.
            for (int i = list.Count - 1; i >= 0; i--) {
                if (!list[i].IsAlive) {
                    list.RemoveAt(i);
                    continue;
                }

                if (list[i].Target == tile) {
                    // Exist
                    return; 
                }
            }

            list.Add(new WeakReference(tile));
        }

        private static void StartTimer()
        {
            if (_timer == null) {
                return;
            }

            // A running timer keeps its current interval. A new UpdateInterval only takes effect
            // on the next random reschedule, or when the timer is restarted after a stop.
            if (_timer.IsEnabled) {
                // check UnitTime or ticks for _timer is correct or not.
                if (MaxAnimationNumber <= 0 || _interval.TotalMilliseconds <= 0) {
                    _timer.Stop();
                }
            }
            else if(MaxAnimationNumber > 0 && _interval.TotalMilliseconds > 0) {
                // The first tick after a start waits the full UpdateInterval. Later ticks use the
                // random unit-based delay.
                _timer.Interval = _interval;
                _timer.Start();
            }
        }


        /// <summary>
        /// Make the tile object freeze animation
        /// </summary>
        /// <param name="tile">C1Tile instance</param>
        public static void FreezeTile(C1TileBase tile)
        {
            Init();
            // The tile is taken out of both animating lists, so the timer can no longer pick it.
            RemoveFrom(_surfaceTiles, tile);
            RemoveFrom(_tiles, tile);
            AddTo(_frozenTiles, tile);
        }

        /// <summary>
        /// Make the tile object unfreeze animation
        /// </summary>
        /// <param name="tile">C1Tile instance</param>
        public static void UnfreezeTile(C1TileBase tile)
        {
            Init();
            // The tile goes back to the waiting list with no rest period, so it is eligible on the
            // next tick.
            RemoveFrom(_surfaceTiles, tile);
            RemoveFrom(_frozenTiles, tile);
            AddTo(_tiles, tile);
            StartTimer();
        }
    }
}
