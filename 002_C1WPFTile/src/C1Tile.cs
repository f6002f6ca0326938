using C1.Util.Licensing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace C1.WPF.Tile
{
    /// <summary>
    /// A class derived from the C1TileBase class, 
    /// serves as the base for tile types that change their content (e.g. C1SlideTile).
    /// </summary>
    /// <remarks>
    /// WPF version equivalent to the C1Tile control.
    /// </remarks>
    [TemplatePart(Name = C1Tile.LayoutRootName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = C1Tile.ContentPresenterName, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = C1Tile.contentGridName, Type = typeof(FrameworkElement))]
    [TemplatePart(Name = C1Tile.ContentChangeAnimation, Type = typeof(Storyboard))]
    [TemplatePart(Name = C1Tile.BackContentPresenterName, Type = typeof(ContentPresenter))]
    [LicenseProvider]
    public class C1Tile : C1TileBase
    {
        /// <summary>
        /// The _root visual element or layout container of this C1Tile object.
        /// </summary>
        protected internal FrameworkElement _root;

        /// <summary>
        /// Shared by every tile to pick a change animation.
        /// </summary>
        private static Random _rand = new Random();

        #region Animation Storyboard Names

        internal const string LayoutRootName = "LayoutRoot";
        internal const string ContentChangeAnimation = "ContentChangeAnimation";

        #endregion

        #region ContentPresenter
        internal const string ContentPresenterName = "ContentPresenter";
        private ContentPresenter _contentPresenter;
        #endregion

        #region contentGrid
        internal const string contentGridName = "contentGrid";
        /// <summary>
        /// When absent, the tile itself is clipped on resize.
        /// </summary>
        private FrameworkElement _contentGrid;
        #endregion
  
        #region BackContent

        #region BackContent Dependency Property
        /// <summary>
        /// Identifies the <see cref="BackContent"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BackContentProperty = DependencyProperty.Register("BackContent", typeof(object), typeof(C1Tile), new PropertyMetadata(default(object), (d, e) => ((C1Tile)d).OnBackContentChanged(e.OldValue, e.NewValue)));

        /// <summary>
        /// Gets or sets the back side content.
        /// </summary>
        public object BackContent
        {
            get { return (object)GetValue(BackContentProperty); }
            set { SetValue(BackContentProperty, value); }
        }
        #endregion

        #region BackContent Change-Notification

        private void OnBackContentChanged(object oldValue, object newValue)
        {
            // Before the template is applied there is no presenter; OnApplyTemplate pushes
            // BackContent in afterwards.
            if (_backContentPresenter != null)
            {
                UpdateContentPresenter(_backContentPresenter, newValue);
            }
        } 
        #endregion
        #endregion

        #region BackContentTemplate
        /// <summary>
        /// Identifies the <see cref="BackContentTemplate"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BackContentTemplateProperty = DependencyProperty.Register("BackContentTemplate", typeof(DataTemplate), typeof(C1Tile), new PropertyMetadata(default(DataTemplate)));

        /// <summary>
        /// Gets or sets the <see cref="DataTemplate"/> used to display the back side content of the <see cref="C1Tile"/>.
        /// </summary>
        public DataTemplate BackContentTemplate
        {
            get { return (DataTemplate)GetValue(BackContentTemplateProperty); }
            set { SetValue(BackContentTemplateProperty, value); }
        }
        #endregion

        #region Other Contents
        /// <summary>
        /// A Collect of ContentList-used Animation.
        /// </summary>
        protected List<Storyboard> _contentChangeAnimations = new List<Storyboard>();

        internal const string BackContentPresenterName = "BackContentPresenter";
        private ContentPresenter _backContentPresenter;
        #endregion

        #region ContentSource

        /// <summary>
        /// Identifies the <see cref="ContentSource"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ContentSourceProperty = DependencyProperty.Register("ContentSource", typeof(IEnumerable), typeof(C1Tile), new PropertyMetadata(default(IEnumerable), (d, e) => ((C1Tile)d).OnContentSourceChanged(e.OldValue, e.NewValue)));

        /// <summary>
        /// Gets or sets the ContentSource property. This dependency property 
        /// holds the collection whose items are shown in turn as the tile content.
        /// </summary>
        public IEnumerable ContentSource
        {
            get { return (IEnumerable)GetValue(ContentSourceProperty); }
            set { SetValue(ContentSourceProperty, value); }
        }

        #region ContentSource Change-Notification

        /// <summary>
        /// Invoked when ContentSource property is changed.
        /// </summary>
        /// <param name="oldValue">The old value of the ContentSource property.</param>
        /// <param name="newValue">The new value of the ContentSource property.</param>
        private void OnContentSourceChanged(object oldValue, object newValue)
        {
            // The previous collection's enumerator and prefetched item are dropped; after null the
            // tile keeps its current content and no longer cycles.
            _contentSourceTemp = null;
            _contentTemp = null;
            if (newValue != null)
            {
                _contentSourceTemp = ((IEnumerable)newValue).GetEnumerator();
                if(_contentSourceTemp!=null)
                   UpdateWithNextContent();
            }
        }

        /// <summary>
        /// Enumerator over ContentSource, and the item prefetched to be shown on the next update.
        /// </summary>
        private IEnumerator _contentSourceTemp;
        private object _contentTemp;
        private object GetNextContent()
        {
            // At the end the collection is enumerated again and the first item is taken, so the
            // items repeat in a loop; an empty collection returns null.
            if (!_contentSourceTemp.MoveNext())
            {
                // A new enumerator rather than Reset, which enumerators produced by iterators do
                // not support.
                _contentSourceTemp = ContentSource.GetEnumerator();
                if (!_contentSourceTemp.MoveNext())
                {
                    _contentTemp = null;
                    return null;
                }
            }
            object result = _contentSourceTemp.Current;
            // Items implementing ILoadable are loaded here when fetched, one update before they
            // are shown.
            if (result is ILoadable)
                if (((ILoadable)result).IsLoaded!=true)
                ((ILoadable)result).Load();
            return result;

        }
        private void UpdateWithNextContent()
        {
            // The very first call, or the one after an empty result, has no prefetched item and
            // fetches one now.
            if (_contentTemp == null)
            {
                _contentTemp = GetNextContent();
            }
            // Shows the prefetched item, then fetches the next so it can load ahead of time; for
            // items A and B the order is A, B, A, B.
            Content = _contentTemp;
            _contentTemp = GetNextContent();
        }
        #endregion
        #endregion
        #region 'public C1Tile()' Constructors and Destructors

        /// <summary>
        /// Creates a new instance of the C1Tile class.
        /// </summary>
        public C1Tile()
        {
            DefaultStyleKey = typeof(C1Tile);
            // Keeps the clip in step with the tile size so sliding content does not draw outside
            // the tile.
            this.SizeChanged += C1Tile_SizeChanged;
        }

        #region protected virtual void C1Tile_SizeChanged(object sender, SizeChangedEventArgs e)
        /// <summary>
        /// Clips the tile content to the new size.
        /// </summary>
        protected virtual void C1Tile_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            (_contentGrid??this).Clip = new RectangleGeometry() { Rect = new Rect(new Point(), e.NewSize) };
        }
        #endregion

        #endregion

        #region 'public/protected Methods' Methods
        /// <summary>
        /// When overridden in a derived class, is invoked whenever application code or internal processes (such as a rebuilding layout pass) call <see cref="System.Windows.Controls.Control.ApplyTemplate()"/>.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The pool holds only the storyboards of the template applied last.
            _contentChangeAnimations.Clear();
            _root = GetTemplateChild(LayoutRootName) as FrameworkElement;
            if (_root != null)
            {
                // Only string resource keys can name a storyboard; keys such as a Type are skipped.
                foreach (var key in _root.Resources.Keys)
                {
                    if (key is string && ((string)key).StartsWith(ContentChangeAnimation))
                    {
                        Storyboard sb = _root.Resources[key] as Storyboard;
                        if (sb != null) _contentChangeAnimations.Add(sb);
                    }
                }
            }
            _contentPresenter = GetTemplateChild(ContentPresenterName) as ContentPresenter;
            _backContentPresenter = GetTemplateChild(BackContentPresenterName) as ContentPresenter;
            _contentGrid = GetTemplateChild(contentGridName) as FrameworkElement;
            // Pushes values set before the template existed into the new presenters.
            OnBackContentChanged(null, BackContent);
            OnContentChanged(null,Content);
        }

        #region public virtual void UpdateTile()
        /// <summary>
        /// C1Tile derived type use this method to handle the changes of the contents.
        /// </summary>
        public override void UpdateTile()
        {
            // Hidden tiles skip the update, so they neither advance their content nor animate.
            if (Visibility != System.Windows.Visibility.Visible)
                return;
            if (Content != null)
                if (Content is ILoadable)
                {
                    // A false Load result stops the update so the content is not changed while
                    // loading has not succeeded.
                    if (((ILoadable)Content).Load() == false)
                        return;
                }
            // A ContentSource takes priority over front/back flipping.
            if (_contentSourceTemp != null)
            {
                UpdateWithNextContent();
                return;
            }

            // With no back content the same content is re-applied to trigger an animation; a
            // DependencyObject would already sit in the presenter, so it is left alone.
            if (BackContent == null)
            {
                if (IsEnabled == true)
                    // Content has no dependency object ner set Parent, therefore do not throw error.
                    if (!(Content is DependencyObject))
                    {
                        OnContentChanged(Content, Content);
                    }
            }
            else
            {
                // Whichever side is showing is swapped for the other, so the tile alternates
                // between Content and BackContent.
                if (_contentPresenter.Content != null && _contentPresenter.Content.Equals(Content)==true)
                {
                    OnContentChanged(Content, BackContent);
                }
                else
                {
                    OnContentChanged(BackContent, Content);
                }
            }
        }
        #endregion
        /// <summary>
        /// Duration the tile content change, it operate over a randomly selected animation from the contentChangeAnimations list.
        /// </summary>
        public virtual void AnimateTileContent()
        {
            // Frozen tiles still receive new content; only the animation is skipped.
            if (IsFrozen)
            {
                return;
            }
            if (_root != null && _contentChangeAnimations != null && _contentChangeAnimations.Count > 0)
            {
                int index = _rand.Next(_contentChangeAnimations.Count);
                Storyboard anim = _contentChangeAnimations[index];
                if (anim != null)
                {
                    // Checks the clock that Begin made for this storyboard.
                    if (anim.GetCurrentState()==ClockState.Active)
                    {
                        // SkipToFill ends a running animation at its final values before it starts
                        // again.
                        anim.SkipToFill();
                    }
                    anim.Begin();
                }
            }
        }
        #region Overrided Methods        

        /// <summary>
        /// Compare with base type, the difference is that it  attaches '_backContentPresenter' update.
        /// </summary>
        protected override void OnContentChanged(object oldContent, object newContent)
        {
            base.OnContentChanged(oldContent, newContent);
            // Content changes can alter command availability, so the enabled state is rechecked.
            UpdateCanExecuteState();
            if (_contentPresenter != null)
            {
                UpdateContentPresenter(_contentPresenter, newContent);
                // The old content moves to the back presenter so the animation can move from it to
                // the new one; a null old content means an initial set with no animation.
                if (oldContent != null)
                {
                    if (_backContentPresenter != null)
                    {
                        UpdateContentPresenter(_backContentPresenter, oldContent);
                        if (ContentTemplateSelector != null)
                        {
                            // The back presenter takes the template just shown so the outgoing
                            // content keeps its look during the animation.
                            _backContentPresenter.ContentTemplate = _contentPresenter.ContentTemplate;
                            _contentPresenter.ContentTemplate = ContentTemplateSelector.SelectTemplate(newContent, this);
                        }
                        else if (BackContentTemplate != null)
                        {
                            _backContentPresenter.ContentTemplate = _contentPresenter.ContentTemplate;
                            // Without a selector the front template toggles between
                            // ContentTemplate and BackContentTemplate on each change.
                            _contentPresenter.ContentTemplate = _contentPresenter.ContentTemplate == BackContentTemplate ? ContentTemplate : BackContentTemplate;
                        }
                        // Forces layout so the new content is measured before the animation
                        // starts.
                        _contentPresenter.UpdateLayout();
                    }
                    else
                    {
                        if (ContentTemplateSelector != null)
                        {
                            _contentPresenter.ContentTemplate = ContentTemplateSelector.SelectTemplate(newContent, this);
                        }
                        else if (BackContentTemplate != null)
                        {
                            _contentPresenter.ContentTemplate = _contentPresenter.ContentTemplate == BackContentTemplate ? ContentTemplate : BackContentTemplate;
                        }
                    }
                    AnimateTileContent();
                }
                else
                {
                    DataTemplate newTemplate = null;
                    if (ContentTemplateSelector != null)
                    {
                        newTemplate = ContentTemplateSelector.SelectTemplate(newContent, this);
                    }
                    // On a first set a selector result wins, otherwise ContentTemplate is used.
                    _contentPresenter.ContentTemplate = newTemplate ?? ContentTemplate;
                }
            }
        }

        private static void UpdateContentPresenter(ContentPresenter presenter, object content)
        {
            ILoad(content);
            if (content is DependencyObject)
            {
                // A DependencyObject can only have one visual parent, so it is detached from a
                // previous ContentPresenter before it is added here.
                ContentPresenter contentParent = VisualTreeHelper.GetParent(content as DependencyObject) as ContentPresenter;
                if (contentParent != null)
                {
                    contentParent.Content = null;
                }
            }
            presenter.Content = content;
        }
        private static void ILoad(object content)
        {
            if (content is ILoadable)
            {
                if (((ILoadable)content).IsLoaded != true)
                    ((ILoadable)content).Load();
            }
        }
        /// <summary>
        /// When overridden in a derived class, is invoked whenever the value of the <see cref="DataTemplate"/> dependent property changes.
        /// </summary>
        /// <param name="oldContentTemplate">The old value of the DataTemplate that has changed.</param>
        /// <param name="newContentTemplate">The new value of the DataTemplate that has changed.</param>
        protected override void OnContentTemplateChanged(DataTemplate oldContentTemplate, DataTemplate newContentTemplate)
        {
            base.OnContentTemplateChanged(oldContentTemplate, newContentTemplate);
            if (_contentPresenter != null)
            {
                _contentPresenter.ContentTemplate = ContentTemplate;
            }
        }

        /// <summary>
        /// Called when the value of the <see cref="ContentTemplateSelector"/> dependency property changes.
        /// </summary>
        /// <param name="oldContentTemplateSelector">The old value of the ContentTemplateSelector that has changed.</param>
        /// <param name="newContentTemplateSelector">The new value of the ContentTemplateSelector that has changed.</param>
        protected override void OnContentTemplateSelectorChanged(DataTemplateSelector oldContentTemplateSelector, DataTemplateSelector newContentTemplateSelector)
        {
            base.OnContentTemplateSelectorChanged(oldContentTemplateSelector, newContentTemplateSelector);
            DataTemplate newTemplate = null;
            if (ContentTemplateSelector != null)
            {
                newTemplate = ContentTemplateSelector.SelectTemplate(Content, this);
            }
            else if (BackContentTemplate != null)
            {
                // The toggle is inverted relative to the template currently on the front
                // presenter.
                newTemplate = _contentPresenter != null && _contentPresenter.ContentTemplate == BackContentTemplate ? ContentTemplate : BackContentTemplate;
            }
            // When there is no selector and no back template, the presenter's template is left as
            // it is.
            if (newTemplate != null && _contentPresenter != null)
            {
                _contentPresenter.ContentTemplate = newTemplate;
            }
        }

        #endregion
        #endregion
    }
}
