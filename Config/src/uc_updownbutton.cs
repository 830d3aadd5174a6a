using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

/// <summary>
/// A user control pour le composant Up-Down entier avec deux boutons UP et DOWN
/// </summary>

namespace Velvotra.Config
{
    /// <summary>
    /// Logique d'interaction pour UC_UpDownButton.xaml
    /// </summary>
    public partial class UC_UpDownButton : DockPanel
    {
        /// <summary>
        /// Largeur et hauteur du rectangle 
        /// correpond à la height commune 
        /// du bouton up et du bouton down
        /// Propriété de dependance avec bind
        /// </summary>
        public static readonly DependencyProperty ButtonsHeightProperty =
            DependencyProperty.Register(
                "ButtonsHeight",
                typeof(double),
                typeof(UC_UpDownButton),
                new PropertyMetadata(4.0));
        /// <summary>
        /// The press, hover and leave events all bubble, so an ancestor such as the numeric field
        /// can handle them without a direct reference to this control.
        /// </summary>
        public static readonly RoutedEvent DownDownEvent = EventManager.RegisterRoutedEvent(
            "DownDown",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));
        public static readonly RoutedEvent DownHoverEvent = EventManager.RegisterRoutedEvent(
            "DownHover",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));
        public static readonly RoutedEvent DownMouseLeaveEvent = EventManager.RegisterRoutedEvent(
            "DownMouseLeave",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));
        /// <summary>
        /// La couleur de la bordure des boutons up et down 
        /// à l'état hovered
        /// </summary>
        public static readonly DependencyProperty HoveredBorderProperty =
            DependencyProperty.Register(
                "HoveredBorder",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(
                    new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF00AAEA"))));
        /// <summary>
        /// La couleur de remplissage des boutons up et down 
        /// à l'état hovered
        /// </summary>
        public static readonly DependencyProperty HoveredFillProperty =
            DependencyProperty.Register(
                "HoveredFill",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(
                    new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF00AAEA"))));
        /// <summary>
        /// La couleur de la bordure des boutons up et down 
        /// à l'état normal
        /// </summary>
        public static readonly DependencyProperty NormalBorderProperty =
            DependencyProperty.Register(
                "NormalBorder",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// La couleur de remplissage des boutons up et down 
        /// à l'état normal
        /// </summary>
        public static readonly DependencyProperty NormalFillProperty =
            DependencyProperty.Register(
                "NormalFill",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(Brushes.Black));
        /// <summary>
        /// La couleur de la bordure des boutons up et down 
        /// à l'état pressed
        /// </summary>
        public static readonly DependencyProperty PressedBorderProperty =
            DependencyProperty.Register(
                "PressedBorder",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(
                    new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF76DEFD"))));
        /// <summary>
        /// La couleur de remplissage des boutons up et down 
        /// à l'état pressed
        /// </summary>
        public static readonly DependencyProperty PressedFillProperty =
            DependencyProperty.Register(
                "PressedFill",
                typeof(Brush),
                typeof(UC_UpDownButton),
                new PropertyMetadata(
                    new SolidColorBrush(
                        (Color)ColorConverter.ConvertFromString("#FF76DEFD"))));
        public static readonly RoutedEvent UpDownEvent = EventManager.RegisterRoutedEvent(
            "UpDown",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));
        public static readonly RoutedEvent UpHoverEvent = EventManager.RegisterRoutedEvent(
            "UpHover",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));
        public static readonly RoutedEvent UpMouseLeaveEvent = EventManager.RegisterRoutedEvent(
            "UpMouseLeave",
            RoutingStrategy.Bubble,
            typeof(RoutedEventHandler),
            typeof(UC_UpDownButton));

        /// <summary>
        /// DownHover est une propriétré qui represente 
        /// l'etat du bouton down en hover
        /// true = hover
        /// false = not hover
        /// default = false
        /// </summary>
        private bool _downHovered = false;
        /// <summary>
        /// DownPressed est une propriétré qui represente 
        /// l'etat du bouton down en pressed
        /// true = pressed
        /// false = not pressed
        /// default = false
        /// </summary>
        private bool _downPressed = false;
        /// <summary>
        /// UpHover est une propriétré qui represente 
        /// l'etat du bouton up en hover
        /// true = hover
        /// false = not hover
        /// default = false
        /// </summary>
        private bool _upHovered = false;
        /// <summary>
        /// UpPressed est une propriétré qui represente 
        /// l'etat du bouton up en pressed
        /// true = pressed
        /// false = not pressed
        /// default = false
        /// </summary>
        private bool _upPressed = false;

        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// DownDown
        /// </summary>
        public event RoutedEventHandler DownDown
        {
            add { AddHandler(DownDownEvent, value); }
            remove { RemoveHandler(DownDownEvent, value); }
        }
        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// DownHover
        /// </summary>
        public event RoutedEventHandler DownHover
        {
            add { AddHandler(DownHoverEvent, value); }
            remove { RemoveHandler(DownHoverEvent, value); }
        }
        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// DownMouseLeave
        /// </summary>
        public event RoutedEventHandler DownMouseLeave
        {
            add { AddHandler(DownMouseLeaveEvent, value); }
            remove { RemoveHandler(DownMouseLeaveEvent, value); }
        }
        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// UpDown
        /// </summary>
        public event RoutedEventHandler UpDown
        {
            add { AddHandler(UpDownEvent, value); }
            remove { RemoveHandler(UpDownEvent, value); }
        }
        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// UpHover
        /// </summary>
        public event RoutedEventHandler UpHover
        {
            add { AddHandler(UpHoverEvent, value); }
            remove { RemoveHandler(UpHoverEvent, value); }
        }
        /// <summary>
        /// Cet evenement rend possible la declaration d'un handler pour l'évenement 
        /// UpMouseLeave
        /// </summary>
        public event RoutedEventHandler UpMouseLeave
        {
            add { AddHandler(UpMouseLeaveEvent, value); }
            remove { RemoveHandler(UpMouseLeaveEvent, value); }
        }

        #region Wrapper des props
        /// <summary>
        /// Hauteur des deux boutons up et down
        /// </summary>
        public double ButtonsHeight
        {
            // The same height is bound to both polygons. With the default of 4.0, a panel taller
            // than 8 leaves an empty band between the arrows, and the midpoint split decides which
            // arrow that band belongs to.
            get { return (double)GetValue(ButtonsHeightProperty); }
            set { SetValue(ButtonsHeightProperty, value); }
        }
        /// <summary>
        /// La couleur de la bordure des boutons 
        /// à l'état HOVERED à travers l'interface utilisateur
        /// via le binding
        /// </summary>
        public Brush HoveredBorder
        {
            get { return (Brush)GetValue(HoveredBorderProperty); }
            set { SetValue(HoveredBorderProperty, value); }
        }
        /// <summary>
        /// La couleur de remplissage des boutons 
        /// à l'état HOVERED à travers ma'interface utilisateur 
        /// via le binding
        /// </summary>
        public Brush HoveredFill
        {
            get { return (Brush)GetValue(HoveredFillProperty); }
            set { SetValue(HoveredFillProperty, value); }
        }
        /// <summary>
        /// La couleur de la bordure des boutons 
        /// à l'état NORMAL à travers l'interface utilisateur 
        /// via le binding
        /// </summary>
        public Brush NormalBorder
        {
            get { return (Brush)GetValue(NormalBorderProperty); }
            set { SetValue(NormalBorderProperty, value); }
        }
        /// <summary>
        /// La couleur de remplissage des boutons 
        /// à l'état NORMAL à travers l'interface utilisateur    
        /// via le binding
        /// </summary>
        public Brush NormalFill
        {
            get { return (Brush)GetValue(NormalFillProperty); }
            set { SetValue(NormalFillProperty, value); }
        }
        /// <summary>
        /// La couleur de la bordure des boutons 
        /// à l'état PRESSED à travers l'interface utilisateur    
        /// via le binding
        /// </summary>
        public Brush PressedBorder
        {
            get { return (Brush)GetValue(PressedBorderProperty); }
            set { SetValue(PressedBorderProperty, value); }
        }
        /// <summary>
        /// La couleur de remplissage des boutons 
        /// à l'état PRESSED à travers l'interface utilisateur
        /// via le binding
        /// </summary>
        public Brush PressedFill
        {
            get { return (Brush)GetValue(PressedFillProperty); }
            set { SetValue(PressedFillProperty, value); }
        }
        #endregion

        /// <summary>
        /// Constructeur du user control
        /// </summary>
        public UC_UpDownButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Mise à jour du style selon l'état des boutons
        /// </summary>
        private void CheckStyle()
        {
            // Each arrow falls into exactly one of its three cases, and pressed wins over hovered.
            // Assigning Stroke and Fill here replaces the XAML bindings with local values. After
            // the first call, later changes to the brush properties only show on the next call.
            if (_upHovered && !_upPressed)
            {
                UpButton.Stroke = HoveredBorder;
                UpButton.Fill = HoveredFill;
            }
            if (_upPressed)
            {
                UpButton.Stroke = PressedBorder;
                UpButton.Fill = PressedFill;
            }
            if (!_upPressed && !_upHovered)
            {
                UpButton.Stroke = NormalBorder;
                UpButton.Fill = NormalFill;
            }
            if (_downHovered && !_downPressed)
            {
                DownButton.Stroke = HoveredBorder;
                DownButton.Fill = HoveredFill;
            }
            if (_downPressed)
            {
                DownButton.Stroke = PressedBorder;
                DownButton.Fill = PressedFill;
            }
            if (!_downPressed && !_downHovered)
            {
                DownButton.Stroke = NormalBorder;
                DownButton.Fill = NormalFill;
            }
        }
        /// <summary>
        /// Lever l'évenement DownDown
        /// Utilisé dans le handler 
        /// UpDownButton_PreviewMouseDown
        /// </summary>
        private void RaiseDownDownEvent()
        {
            // Pressing one arrow clears the other, so only one arrow ever shows the pressed
            // colours. The mouse-up handler can then tell which one to release.
            _downPressed = true;           
            _upPressed = false;
            CheckStyle();
            // The style is updated before the event is raised, so handlers already see the new
            // colours.
            RoutedEventArgs eventArgs = new RoutedEventArgs(DownDownEvent);
            RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Lever l'évenement DownHover
        /// Utilisé dans le handler 
        /// UpDownButton_PreviewMouseMove
        /// </summary>
        private void RaiseDownHoverEvent()
        {
            // Hovering one arrow clears the other's hover. The MouseLeave handler relies on this
            // to decide which leave event to raise.
            _downHovered = true;
            _upHovered = false;
            CheckStyle();
            RoutedEventArgs eventArgs = new RoutedEventArgs(DownHoverEvent);
            RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Lever l'évenement DownMouseLeave
        /// Utilisé dans le handler 
        /// UpDownButton_MouseLeave
        /// </summary>
        private void RaiseDownMouseLeaveEvent()
        {
            // Only the down hover is cleared. The up hover is already false whenever this branch
            // is taken from MouseLeave.
            _downHovered = false;
            CheckStyle();
            RoutedEventArgs eventArgs = new RoutedEventArgs(DownMouseLeaveEvent);
            RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Lever l'évenement UpDown
        /// Utilisé dans le handler 
        /// UpDownButton_PreviewMouseDown
        /// </summary>
        private void RaiseUpDownEvent()
        {
            // Mirror of RaiseDownDownEvent: the up arrow becomes the only pressed one.
            _upPressed = true;
            _downPressed = false;
            CheckStyle();
            RoutedEventArgs eventArgs = new RoutedEventArgs(UpDownEvent);
            RaiseEvent(eventArgs);
        }
        /// <summary>
        /// Lever l'évenement UpHover
        /// Utilisé dans le handler 
        /// UpDownButton_PreviewMouseMove
        /// </summary>
        private void RaiseUpHoverEvent()
        {
            // Mirror of RaiseDownHoverEvent: the up hover becomes the only hover flag set before
            // restyling.
            _upHovered = true;
            _downHovered = false;
            CheckStyle();
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(UpHoverEvent);
            RaiseEvent(routedEventArgs);
        }
        /// <summary>
        /// Lever l'évenement UpMouseLeave
        /// Utilisé dans le handler 
        /// UpDownButton_MouseLeave
        /// </summary>
        private void RaiseUpMouseLeaveEvent()
        {
            // Clearing only the up hover is enough, because a set up hover implies the down hover
            // is false.
            _upHovered = false;
            CheckStyle();
            RoutedEventArgs routedEventArgs = new RoutedEventArgs(UpMouseLeaveEvent);
            RaiseEvent(routedEventArgs);
        }
        /// <summary>
        /// Handler pour l'évenement MouseLeave
        /// S'il est appliqué sur le UC_UpDownButton
        /// Alors les boutons Up et Down perde le hover
        /// </summary>
        private void UpDownButton_MouseLeave(object sender, MouseEventArgs e)
        {
            // The hover flags are kept mutually exclusive, so at most one of them is set here.
            // When neither is set, DownMouseLeave is still raised. Exactly one leave event is
            // raised each time the pointer exits the panel.
            if (_upHovered) { RaiseUpMouseLeaveEvent(); } else { RaiseDownMouseLeaveEvent(); }
        }
        /// <summary>
        /// Handler pour l'évenement PreviewMouseDown mais PAS l'evenement
        /// MouseDown pour que cela marche correctement
        /// Handler pour l'evenement PreviewMouseDown appliqué sur UC_UpDownButton
        /// C'est a dire par exemple même s'il est appliqué dans le bouton Up 
        /// il va déclencher au cas où l'evenement DownDown si d DownButton est pressed
        /// Donc l'évenement devient déclenchable même si la position du click est en dehors des 
        /// bouton expliquant le "PreviewMouseDown" au lieu de MouseDown
        /// </summary>
        private void UpDownButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // The handlers are attached on the root DockPanel in XAML, so sender is this control.
            // The cast only holds for that wiring.
            DockPanel control = (DockPanel)sender;
            Point position = e.GetPosition(control);
            // The split is at half of the panel's height, not at the polygon bounds. Any point in
            // the empty middle of the panel also counts. Example: with ActualHeight 20, Y = 10
            // selects the up arrow and Y = 10.1 selects the down arrow.
            if (position.Y > control.ActualHeight / 2)
            {
                _downPressed = true;
                RaiseDownDownEvent();
            }
            else
            {
                _upPressed = true;
                RaiseUpDownEvent();
            }
        }
        /// <summary>
        /// Handler pour l'evenement PreviewMouseMove pas MouseMove
        /// </summary>
        private void UpDownButton_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // This uses the same midpoint rule as the press handler, so hover and press always
            // agree on which arrow is targeted.
            DockPanel control = (DockPanel)sender;
            Point position = e.GetPosition(control);
            if (position.Y > control.ActualHeight / 2)
            {
                // This runs on every mouse move in the lower half. DownHover is therefore raised
                // repeatedly while the pointer moves, not once on entry.
                RaiseDownHoverEvent();
            }
            else
            {                
                RaiseUpHoverEvent();
            }
        }
        /// <summary>
        /// Handler pour l'evenement PreviewMouseUp pas MouseUp
        /// </summary>
        private void UpDownButton_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Press handling keeps at most one pressed flag set, so clearing one of them is
            // enough. A release with nothing pressed takes the else branch, which clears an
            // already clear flag and restyles.
            if (_downPressed) { _downPressed = false; CheckStyle(); }
            else { _upPressed = false; CheckStyle(); }
        }
    }
}
