using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AllApps;

namespace StartMenu.Start.Search
{
    /// <summary>
    /// The search results of the start menu, grouped by kind: programs from the database, then
    /// files from the user's Documents, Pictures, Music and Videos folders and the rest of the
    /// profile. The searches run on worker threads and their results are added as they arrive.
    /// </summary>
    public partial class SearchResultsControl : UserControl
    {
        /// <summary>
        /// Event: Occurs after something was launched, so the menu can close.
        /// </summary>
        public event Action CloseRequest;

        /// <summary>
        /// The groups in display order; the first one holds the programs.
        /// </summary>
        public List<SearchResultGroup> Groups { get; private set; }

        private readonly SearchResultGroup _programs;

        /// <summary>
        /// The text the shown results and the running searches are for.
        /// </summary>
        private string _text = string.Empty;

        /// <summary>
        /// Cancelled when the searches start over; workers stop at the next result and results
        /// of a cancelled search are discarded on the UI thread.
        /// </summary>
        private CancellationTokenSource _cancellation = new CancellationTokenSource();

        public SearchResultsControl()
        {
            InitializeComponent();

            string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            string pictures = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            string music = Environment.GetFolderPath(Environment.SpecialFolder.MyMusic);
            string videos = Environment.GetFolderPath(Environment.SpecialFolder.MyVideos);
            _programs = new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Programs, null, EShortcutType.Programs, null);
            // The profile search skips the four folders above, so no file is found twice.
            this.Groups = new List<SearchResultGroup>
                {
                    _programs,
                    new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Documents, documents, EShortcutType.Documents, new List<string>()),
                    new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Images, pictures, EShortcutType.Images, new List<string>()),
                    new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Music, music, EShortcutType.Music, new List<string>()),
                    new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Videos, videos, EShortcutType.Videos, new List<string>()),
                    new SearchResultGroup(StartMenu.Resources.SearchResultGroup_Files, Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), EShortcutType.Files,
                                          new List<string> { documents, pictures, music, videos })
                };
            UpdateMessages();
            this.DataContext = this;
        }

        /// <summary>
        /// Text that extends the previous text narrows the shown results and hands the new
        /// pattern to the running searches; any other text cancels them and starts over. Empty
        /// text clears the results and starts nothing.
        /// </summary>
        public void Search(string text)
        {
            text = text ?? string.Empty;
            bool extends = _text.Length > 0 && text.StartsWith(_text, StringComparison.OrdinalIgnoreCase);
            _text = text;
            if (extends)
            {
                Narrow();
            }
            else
            {
                StartOver();
            }
            UpdateMessages();
        }

        /// <summary>
        /// Opens the first shown result; with none, runs the typed text as a command line.
        /// Nothing happens while the text is empty.
        /// </summary>
        public void OpenFirst()
        {
            if (_text.Length == 0)
            {
                return;
            }
            SearchResultGroup group = this.Groups.FirstOrDefault(g => g.Items.Count > 0);
            if (group != null)
            {
                Open(group.Items[0]);
            }
            else
            {
                Win32Api.Run(_text);
                OnCloseRequest();
            }
        }

        /// <summary>
        /// Drops the shown programs and files that no longer contain the text, ignoring case,
        /// and lets the running file searches use the text from their next folder on.
        /// </summary>
        private void Narrow()
        {
            for (int i = _programs.Items.Count - 1; i >= 0; i--)
            {
                if (!Matches(((LeftMenuItem)_programs.Items[i]).Title))
                {
                    _programs.Items.RemoveAt(i);
                }
            }
            foreach (SearchResultGroup group in this.Groups.Where(g => g.Search != null))
            {
                group.Search.UpdatePattern(_text);
                group.Items.Clear();
                foreach (DirectorySearch.SearchResult result in group.Results)
                {
                    result.Filter(_text);
                    foreach (Shortcut shortcut in result)
                    {
                        group.Items.Add(shortcut);
                    }
                }
            }
        }

        /// <summary>
        /// Cancels the running searches, clears every group and, for non-empty text, starts the
        /// program search and one DirectorySearch per file group on worker threads.
        /// </summary>
        private void StartOver()
        {
            _cancellation.Cancel();
            _cancellation = new CancellationTokenSource();
            foreach (SearchResultGroup group in this.Groups)
            {
                group.Clear();
            }
            if (_text.Length == 0)
            {
                return;
            }

            CancellationToken token = _cancellation.Token;
            string text = _text;
            // Database.Instance blocks until the database is built, so it is read on the worker.
            ThreadPool.QueueUserWorkItem(_ =>
                {
                    Shortcut[] shortcuts = BusinessLib.Database.Instance.FindByPattern(text);
                    Dispatcher.BeginInvoke(new Action(() => AddPrograms(shortcuts, token)));
                });
            foreach (SearchResultGroup group in this.Groups.Where(g => g.Path != null))
            {
                SearchResultGroup fileGroup = group;
                DirectorySearch search = new DirectorySearch(fileGroup.Path, text, fileGroup.ShortcutType, fileGroup.ParsedDirList);
                fileGroup.Search = search;
                ThreadPool.QueueUserWorkItem(_ =>
                    {
                        foreach (DirectorySearch.SearchResult result in search)
                        {
                            if (token.IsCancellationRequested)
                            {
                                break;
                            }
                            Dispatcher.BeginInvoke(new Action(() => AddResult(fileGroup, result, token)));
                        }
                    });
            }
        }

        /// <summary>
        /// Runs on the UI thread. The programs were found for the text of the search start, so
        /// those the text has since excluded are left out.
        /// </summary>
        private void AddPrograms(Shortcut[] shortcuts, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            foreach (Shortcut shortcut in shortcuts.Where(s => Matches(s.Name)))
            {
                _programs.Items.Add(new LeftMenuItem(shortcut, true));
            }
            UpdateMessages();
        }

        /// <summary>
        /// Runs on the UI thread. The result may have been found with an older pattern, so it is
        /// narrowed to the current text before it is shown.
        /// </summary>
        private void AddResult(SearchResultGroup group, DirectorySearch.SearchResult result, CancellationToken token)
        {
            if (token.IsCancellationRequested)
            {
                return;
            }
            result.Filter(_text);
            group.Results.Add(result);
            foreach (Shortcut shortcut in result)
            {
                group.Items.Add(shortcut);
            }
            UpdateMessages();
        }

        private bool Matches(string name)
        {
            return name.ToLower().Contains(_text.ToLower());
        }

        /// <summary>
        /// "No results" shows while there is text and no group has items; "show more results"
        /// shows while there is text.
        /// </summary>
        private void UpdateMessages()
        {
            bool hasText = _text.Length > 0;
            noResultItems.Visibility = hasText && this.Groups.All(g => g.Items.Count == 0) ? Visibility.Visible : Visibility.Collapsed;
            showMoreResults.Visibility = hasText ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// Programs open through LeftMenuItem, which records them in the recent list; files open
        /// with the shell.
        /// </summary>
        private void Open(object item)
        {
            var program = item as LeftMenuItem;
            if (program != null)
            {
                program.Open();
            }
            else
            {
                Win32Api.Run(((Shortcut)item).FullName, null);
            }
            OnCloseRequest();
        }

        private void OnCloseRequest()
        {
            if (CloseRequest != null)
            {
                CloseRequest();
            }
        }

        private void Result_MouseUp(object sender, MouseButtonEventArgs e)
        {
            var element = sender as FrameworkElement;
            if (element == null || element.DataContext == null)
            {
                return;
            }
            var program = element.DataContext as LeftMenuItem;
            if (e.ChangedButton == MouseButton.Right && program != null)
            {
                // As in the tree: the menu's window owns the shell menu, then the menu closes.
                e.Handled = true;
                program.ShowShellContextMenu(Win32Api.FindParentWindow(this));
                OnCloseRequest();
            }
            else if (e.ChangedButton == MouseButton.Left)
            {
                e.Handled = true;
                Open(element.DataContext);
            }
        }

        private void ShowMoreResults_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            e.Handled = true;
            Win32Api.OpenSearchWindow(_text);
            OnCloseRequest();
        }
    }
}
