/*
 * Pairs a program path with the counter that decides when a launch promotes it. The one-argument
 * constructor starts the counter at 1.
 */
namespace StartMenu.Start.LruPrograms
{
    public class LruListItem
    {
        public string Path { get; set; }
        public int CounterToMoveUp { get; set; }

        public LruListItem(string path)
        {
            this.Path = path;
            this.CounterToMoveUp = 1;
        }

        public LruListItem(string path, int counter)
        {
            this.Path = path;
            this.CounterToMoveUp = counter;
        }
    }
}
