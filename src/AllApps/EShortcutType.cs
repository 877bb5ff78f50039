/*
 * Categories a shortcut can fall into, from programs to plain files.
 */
using AllApps;
using System.Diagnostics.CodeAnalysis;

namespace AllApps
{
  public enum EShortcutType
  {
    Programs
  , ControlPanels
  , Documents
  , Music
  , Images
  , Videos
  , Files
  }
}
