using C1.Util.Licensing;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;

namespace C1.WPF.Tile
{
    /// <summary>
    /// The C1SlideTile class is a tile slide visual element that can be used in the TileList.
    /// </summary>
    /// <remarks>WPF version equivalent to the C1SlideTile control.</remarks>

    [TemplatePart(Name = C1SlideTile.ContentChangeAnimationUp, Type = typeof(Storyboard))]
    [TemplatePart(Name = C1SlideTile.ContentChangeAnimationLeft, Type = typeof(Storyboard))]
    [TemplatePart(Name = C1SlideTile.ContentChangeAnimationDown, Type = typeof(Storyboard))]
    [TemplatePart(Name = C1SlideTile.ContentChangeAnimationRight, Type = typeof(Storyboard))]
    [LicenseProvider]
    public class C1SlideTile : C1Tile
    {
        #region Animation Storyboard Names

        /// <summary>
        /// Resource keys looked up in the layout root's resources, one storyboard per slide
        /// direction.
        /// </summary>
        internal const string ContentChangeAnimationUp = "ContentChangeAnimationUp";

        internal const string ContentChangeAnimationLeft = "ContentChangeAnimationLeft";

        internal const string ContentChangeAnimationDown = "ContentChangeAnimationDown";

        internal const string ContentChangeAnimationRight = "ContentChangeAnimationRight";

        #endregion
        /// <summary>
        /// Each stays null when the template has no resource of that name.
        /// </summary>
        private Storyboard _contentChangeAnimationToLeft;
        private Storyboard _contentChangeAnimationToUp;
        private Storyboard _contentChangeAnimationToDown;
        private Storyboard _contentChangeAnimationToRight;
        /// <summary>
        /// SlideDirection
        /// </summary>
        public SlideDirection SlideDirection
        {
            get { return (SlideDirection)GetValue(SlideDirectionProperty); }
            set { SetValue(SlideDirectionProperty, value); }
        }

        /// <summary>
        /// Identifies the <see cref="SlideDirection"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SlideDirectionProperty = 
            DependencyProperty.Register(
                "SlideDirection",
                typeof(SlideDirection),
                typeof(C1SlideTile),
                new PropertyMetadata(
                    SlideDirection.All,
                    (o, e) => ((C1SlideTile)o).OnSlideDirectionPropertyChanged()));

        /// <summary>
        /// Rebuilds the animation pool from scratch so only the chosen directions can be picked at
        /// random.
        /// </summary>
        private void OnSlideDirectionPropertyChanged()
        {
            // This also drops storyboards that the base class collected from the template, so only
            // direction storyboards remain.
            _contentChangeAnimations.Clear();
            // A direction flag whose storyboard is missing is skipped; if none match, the pool is
            // empty and content changes are not animated.
            if ((SlideDirection & SlideDirection.Left) != 0)
                if (_contentChangeAnimationToLeft != null)
                    _contentChangeAnimations.Add(_contentChangeAnimationToLeft);
            if ((SlideDirection & SlideDirection.Up) != 0)
                if (_contentChangeAnimationToUp != null)
                    _contentChangeAnimations.Add(_contentChangeAnimationToUp);
            if ((SlideDirection & SlideDirection.Down) != 0)
                if (_contentChangeAnimationToDown != null)
                    _contentChangeAnimations.Add(_contentChangeAnimationToDown);
            if ((SlideDirection & SlideDirection.Right) != 0)
                if (_contentChangeAnimationToRight != null)
                    _contentChangeAnimations.Add(_contentChangeAnimationToRight);
        }

        /// <summary>
        /// Creates a new instance of the C1SlideTile class.
        /// </summary>
        public C1SlideTile()
        {
            DefaultStyleKey = typeof(C1SlideTile);
        }

        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="System.Windows.Controls.Control.ApplyTemplate()"/>.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // _root is assigned in the base OnApplyTemplate, which must run first; a template
            // without LayoutRoot makes _root null here and leaves the storyboards unset.
            _contentChangeAnimationToLeft = _root?.TryFindResource(ContentChangeAnimationLeft) as Storyboard;
            _contentChangeAnimationToUp = _root?.TryFindResource(ContentChangeAnimationUp) as Storyboard;
            _contentChangeAnimationToDown = _root?.TryFindResource(ContentChangeAnimationDown) as Storyboard;
            _contentChangeAnimationToRight = _root?.TryFindResource(ContentChangeAnimationRight) as Storyboard;
            // The pool is rebuilt after the storyboards are found, since a SlideDirection change
            // before the template is applied had nothing to add.
            OnSlideDirectionPropertyChanged();
        }
    }
}
