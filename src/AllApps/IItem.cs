/*
 * A contract for any item that exposes a name callers can read and change.
 */
namespace AllApps
{
  public interface IItem
  {
    string Name { get; set; }
  }
}
