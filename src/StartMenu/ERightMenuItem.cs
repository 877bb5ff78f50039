/*
 * Identifies the right-hand menu entries, from the user folder to Run; values follow declaration
 * order, so reordering them renumbers them.
 */
namespace StartMenu
{
  namespace SettingDialog
  {
    public enum ERightMenuItem
    {
      PersonalFolder, // User folder
      Documents,
      Images,
      Music,
      Videos,
      Downloads,
      Games,
      Computer,
      ControlPanel,
      Printers,
      DefaultPrograms,
      HelpAndSupport,
      Run
    }
  }
}
