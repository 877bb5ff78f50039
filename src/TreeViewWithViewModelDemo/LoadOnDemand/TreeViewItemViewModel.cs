namespace TreeViewWithViewModelDemo.LoadOnDemand
{
    using System.Collections.ObjectModel;
    using System.ComponentModel;

    /// <summary>
    /// Base of the tree's nodes. A node whose children load on demand starts with one placeholder
    /// child, so the tree shows it as expandable, and loads them the first time it is expanded.
    /// </summary>
    public abstract class TreeViewItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Stands in for the children until they are loaded; it is never shown, because the
        /// children are loaded as soon as the node expands.
        /// </summary>
        private static readonly TreeViewItemViewModel Placeholder = new LinkViewModel(null);

        private bool _isExpanded;

        protected TreeViewItemViewModel(bool lazyLoadChildren)
        {
            Children = new ObservableCollection<TreeViewItemViewModel>();
            if (lazyLoadChildren)
            {
                Children.Add(Placeholder);
            }
        }

        public ObservableCollection<TreeViewItemViewModel> Children { get; private set; }

        public abstract string Name { get; }

        /// <summary>
        /// The first expansion replaces the placeholder with the real children.
        /// </summary>
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set
            {
                if (value != _isExpanded)
                {
                    _isExpanded = value;
                    OnPropertyChanged("IsExpanded");
                }

                if (_isExpanded && Children.Count == 1 && Children[0] == Placeholder)
                {
                    Children.Remove(Placeholder);
                    LoadChildren();
                }
            }
        }

        protected virtual void LoadChildren()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
