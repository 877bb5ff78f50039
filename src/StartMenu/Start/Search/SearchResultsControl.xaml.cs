using System;
using System.Windows.Controls;

namespace StartMenu.Start.Search
{
    // SKELETON: replaced by the search work.
    public partial class SearchResultsControl : UserControl
    {
        public event Action CloseRequest;

        public void Search(string text)
        {
        }

        public void OpenFirst()
        {
        }
    }
}
