using System;

namespace StartMenu.DonateDialog.Helper
{
  public enum EDonateDialog
  {
    /// <summary>
    /// Stored values; keep the numbers fixed since they are read back from the registry.
    /// </summary>
    DoNotDisplay = 0,
    Default = 1,
    Undefined = 2,
    DisplayAfter30Days = 3
  }

  /// <summary>
  /// ATTENTION: il n'y a pas de notion "DateNull" dans le registre. Par contre, il peut y avoir des clés sans valeur. Dans ce cas c'est identique à notion << null >>
  /// </summary>
  public interface IRegisterProvider
  {
    /// <summary>
    /// Registry values may exist with no data, which stands for null; there is no separate null
    /// date.
    /// </summary>
    DateTime GetInstallationTime();
    DateTime GetLastDisplayDonateTime();
    void SetLastDisplayDonateTime(DateTime value);

    void SetDonateRequiredEx(EDonateDialog value);
    EDonateDialog GetDonateRequiredEx();
    
    /// <summary>
    /// Callers should check this before calling any setter.
    /// </summary>
    bool CanWriteToRegister();
    
    /// <summary>
    /// Returns if the like button should be displayed in the donate dialog.
    /// </summary>
    bool GetDisplayLikeButtonInDonateSetting();

    /// <summary>
    /// Sets if the like button should be displayed in the donate dialog.
    /// </summary>
    /// <param name="value">
    /// The value to set:
    ///  - true: if the like button should be displayed
    ///  - false: if the like button should not be displayed
    /// </param>
    void SetDisplayLikeButtonInDonatedialog(bool value);
  }
}
