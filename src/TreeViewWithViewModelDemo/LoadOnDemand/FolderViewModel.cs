namespace TreeViewWithViewModelDemo.LoadOnDemand
{
    using AllApps;
    using BusinessLib;

    /// <summary>
    /// A folder of the tree; its children are read from the database the first time it expands.
    /// </summary>
    public class FolderViewModel : TreeViewItemViewModel
    {
        private readonly Folder _folder;
        private readonly Database _database;

        public FolderViewModel(Folder folder, Database database)
            : base(true)
        {
            _folder = folder;
            _database = database;
        }

        public override string Name
        {
            get { return _folder.Name; }
        }

        protected override void LoadChildren()
        {
            foreach (TreeViewItemViewModel child in RootViewModel.CreateNodes(_database.GetChildItems(_folder), _database))
            {
                Children.Add(child);
            }
        }
    }
}
