namespace StartMenu.Start
{
    using System;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    /// <summary>
    /// Interaction logic for AllProgramsButton.xaml
    /// </summary>
    public partial class AllProgramsButton : UserControl, INotifyPropertyChanged
    {
        #region Events
        /// <summary>
        /// Event: Occurs the first time the programs are displayed.
        /// </summary>
        public event Action FirstTimeDisplayPrograms;
        #endregion

        #region Properties

        #region IsExpanded
        /// <summary>
        /// Gets or sets IsExpanded.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                // The first expansion raises FirstTimeDisplayPrograms exactly once, before the
                // change notifications, so handlers can load the program list before bindings
                // react to IsExpanded.
                if (value && _isLoaded == false)
                {
                    // Set before raising the event, so a handler that sets IsExpanded again does
                    // not raise it a second time.
                    _isLoaded = true;
                    if (FirstTimeDisplayPrograms != null)
                    {
                        FirstTimeDisplayPrograms();
                    }
                }

                // Notifications go out only on a real change; IsCollapsed is derived from the same
                // field, so it is raised alongside IsExpanded.
                if (_isExpanded != value)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                    OnPropertyChanged("IsCollapsed");
                }
            }
        }
        #endregion
        #region IsCollapsed
        /// <summary>
        /// Gets IsCollapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get { return !_isExpanded; }
        }

        #endregion
        #endregion

        #region Members

        /// <summary>
        ///  Indicates whether the program list is expanded
        /// </summary>
        private bool _isExpanded;

        /// <summary>
        ///  Indicates whether the program list was displayed before
        /// </summary>
        private bool _isLoaded;
       
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the AllProgramsButton class.
        /// </summary>
        public AllProgramsButton()
        {
            InitializeComponent();
            // The XAML binds to this control's own properties such as IsExpanded and IsCollapsed.
            this.DataContext = this;
        }
        #endregion

        #region Methods

        #region Events
        /// <summary>
        /// Only the left button toggles the list; other buttons leave the state unchanged.
        /// </summary>
        private void Border_MouseUp_1(object sender, MouseButtonEventArgs e)
        {
            switch (e.ChangedButton)
            {
                case MouseButton.Left:
                    IsExpanded = !IsExpanded;
                    break;
                default:
                    break;
            }
        }
        #endregion
        #region Event Raising
        // Create the OnPropertyChanged method to raise the event
        protected void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
        #endregion

        #region INotifyPropertyChanged Members
        /// <summary>
        /// Because of Conditional("DEBUG"), calls to this method are removed from release builds.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        [System.Diagnostics.DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;
            }
        }
        /// <summary>
        /// Implement IPropertyChange from INotifyPropertyChanged.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }   
}
