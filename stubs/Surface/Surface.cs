// Stand-in for the Microsoft Surface SDK 1.0, the platform of a touch table: only the members that
// 001_CellExplorer calls. With no table here, the mouse stands in for one contact: pressing,
// moving and releasing the left button over a SurfaceWindow raise contact down, changed and up.
// A ScatterViewItem is dragged with the mouse, resized with its wheel as a pinch would, and
// turned with the wheel while Ctrl is held.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using Microsoft.Surface.Presentation;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/surface/2008", "Microsoft.Surface.Presentation.Controls")]

namespace Microsoft.Surface.Presentation
{
    /// <summary>A finger or object on the table; here, the pressed mouse.</summary>
    public class Contact
    {
        /// <summary>The contact that is down now, if any.</summary>
        internal static Contact Current { get; set; }

        public IInputElement DirectlyOver { get { return Mouse.DirectlyOver; } }

        public Point GetPosition(IInputElement relativeTo)
        {
            return Mouse.GetPosition(relativeTo);
        }
    }

    public delegate void ContactEventHandler(object sender, ContactEventArgs e);

    public class ContactEventArgs : RoutedEventArgs
    {
        public ContactEventArgs(RoutedEvent routedEvent, Contact contact) : base(routedEvent)
        {
            Contact = contact;
        }

        public Contact Contact { get; private set; }

        public Point GetPosition(IInputElement relativeTo)
        {
            return Contact.GetPosition(relativeTo);
        }

        protected override void InvokeEventHandler(Delegate genericHandler, object genericTarget)
        {
            ((ContactEventHandler)genericHandler)(genericTarget, this);
        }
    }

    public static class Contacts
    {
        public static readonly RoutedEvent PreviewContactDownEvent = Register("PreviewContactDown", RoutingStrategy.Tunnel);
        public static readonly RoutedEvent ContactDownEvent = Register("ContactDown", RoutingStrategy.Bubble);
        public static readonly RoutedEvent ContactChangedEvent = Register("ContactChanged", RoutingStrategy.Bubble);
        public static readonly RoutedEvent PreviewContactUpEvent = Register("PreviewContactUp", RoutingStrategy.Tunnel);
        public static readonly RoutedEvent ContactUpEvent = Register("ContactUp", RoutingStrategy.Bubble);

        static RoutedEvent Register(string name, RoutingStrategy strategy)
        {
            return EventManager.RegisterRoutedEvent(name, strategy, typeof(ContactEventHandler), typeof(Contacts));
        }

        public static void AddContactDownHandler(DependencyObject element, ContactEventHandler handler)
        {
            ((UIElement)element).AddHandler(ContactDownEvent, handler);
        }

        public static void RemoveContactDownHandler(DependencyObject element, ContactEventHandler handler)
        {
            ((UIElement)element).RemoveHandler(ContactDownEvent, handler);
        }

        /// <summary>Raises the contact's events on the element under it, or on the one that captured it.</summary>
        internal static void Raise(Contact contact, params RoutedEvent[] events)
        {
            IInputElement target = Mouse.Captured ?? Mouse.DirectlyOver;
            if (target == null) return;
            foreach (RoutedEvent routedEvent in events)
                target.RaiseEvent(new ContactEventArgs(routedEvent, contact));
        }
    }
}

namespace Microsoft.Surface.Presentation.Controls
{
    /// <summary>The table's window: it turns the mouse into a contact.</summary>
    public class SurfaceWindow : Window
    {
        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            Contact.Current = new Contact();
            Contacts.Raise(Contact.Current, Contacts.PreviewContactDownEvent, Contacts.ContactDownEvent);
        }

        protected override void OnPreviewMouseMove(MouseEventArgs e)
        {
            base.OnPreviewMouseMove(e);
            if (Contact.Current != null)
                Contacts.Raise(Contact.Current, Contacts.ContactChangedEvent);
        }

        protected override void OnPreviewMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonUp(e);
            if (Contact.Current == null) return;
            Contacts.Raise(Contact.Current, Contacts.PreviewContactUpEvent, Contacts.ContactUpEvent);
            Contact.Current = null;
        }
    }

    public class SurfaceUserControl : UserControl
    {
        public event ContactEventHandler ContactDown
        {
            add { AddHandler(Contacts.ContactDownEvent, value); }
            remove { RemoveHandler(Contacts.ContactDownEvent, value); }
        }

        public event ContactEventHandler ContactChanged
        {
            add { AddHandler(Contacts.ContactChangedEvent, value); }
            remove { RemoveHandler(Contacts.ContactChangedEvent, value); }
        }
    }

    public class SurfaceButton : Button { }

    public class SurfaceScrollViewer : ScrollViewer
    {
        /// <summary>The contacts over the viewer: the pressed mouse while it is over it.</summary>
        public ReadOnlyCollection<Contact> ContactsOver
        {
            get
            {
                Contact[] over = Contact.Current != null && IsMouseOver ? new[] { Contact.Current } : new Contact[0];
                return new ReadOnlyCollection<Contact>(over);
            }
        }

        public void ReleaseAllContactCaptures()
        {
            if (IsMouseCaptureWithin) Mouse.Capture(null);
        }
    }

    /// <summary>Holds its items on a canvas, each placed at its own Center.</summary>
    public class ScatterView : ItemsControl
    {
        public ScatterView()
        {
            ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(Canvas)));
        }
    }

    public class ScatterManipulationDeltaEventArgs : EventArgs { }

    public delegate void ScatterManipulationDeltaEventHandler(object sender, ScatterManipulationDeltaEventArgs e);

    /// <summary>
    /// An item that is moved, turned and resized on the table. An item with no Center set is
    /// placed at random when it loads.
    /// </summary>
    public class ScatterViewItem : ContentControl
    {
        static readonly Random random = new Random();
        Point center = new Point(double.NaN, double.NaN);
        double orientation;
        Point dragFrom;

        public ScatterViewItem()
        {
            RenderTransformOrigin = new Point(0.5, 0.5);
            RenderTransform = new RotateTransform();
            SizeChanged += delegate { Place(); };
            Loaded += ScatterViewItem_Loaded;
        }

        public event ScatterManipulationDeltaEventHandler ScatterManipulationDelta;

        public event ContactEventHandler PreviewContactDown
        {
            add { AddHandler(Contacts.PreviewContactDownEvent, value); }
            remove { RemoveHandler(Contacts.PreviewContactDownEvent, value); }
        }

        public event ContactEventHandler PreviewContactUp
        {
            add { AddHandler(Contacts.PreviewContactUpEvent, value); }
            remove { RemoveHandler(Contacts.PreviewContactUpEvent, value); }
        }

        public Point Center
        {
            get { return center; }
            set { center = value; Place(); }
        }

        /// <summary>The item's turn in degrees.</summary>
        public double Orientation
        {
            get { return orientation; }
            set { orientation = value; ((RotateTransform)RenderTransform).Angle = value; }
        }

        public bool CaptureContact(Contact contact)
        {
            return CaptureMouse();
        }

        void ScatterViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            FrameworkElement view = ItemsControl.ItemsControlFromItemContainer(this);
            if (double.IsNaN(center.X) && view != null)
            {
                Orientation = random.Next(-30, 31);
                Center = new Point(view.ActualWidth * (0.2 + 0.6 * random.NextDouble()), view.ActualHeight * (0.2 + 0.6 * random.NextDouble()));
            }
        }

        void Place()
        {
            if (double.IsNaN(center.X)) return;
            Canvas.SetLeft(this, center.X - ActualWidth / 2);
            Canvas.SetTop(this, center.Y - ActualHeight / 2);
        }

        void OnManipulated()
        {
            if (ScatterManipulationDelta != null)
                ScatterManipulationDelta(this, new ScatterManipulationDeltaEventArgs());
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            if (e.Handled || !(VisualParent is UIElement)) return;
            dragFrom = e.GetPosition((UIElement)VisualParent);
            CaptureMouse();
            e.Handled = true;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (!IsMouseCaptured || e.LeftButton != MouseButtonState.Pressed) return;
            Point to = e.GetPosition((UIElement)VisualParent);
            Center = new Point(center.X + to.X - dragFrom.X, center.Y + to.Y - dragFrom.Y);
            dragFrom = to;
            OnManipulated();
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            if (IsMouseCaptured) ReleaseMouseCapture();
        }

        /// <summary>
        /// The wheel resizes the item about its Center, as a pinch would; with Ctrl held it turns
        /// the item, as two fingers turning would.
        /// </summary>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                Orientation += e.Delta > 0 ? 15 : -15;
            }
            else
            {
                double scale = e.Delta > 0 ? 1.1 : 1 / 1.1;
                Width = ActualWidth * scale;
                Height = ActualHeight * scale;
            }
            e.Handled = true;
            OnManipulated();
        }
    }
}
