/*
 * Exposes the current moment as a property, so each implementer picks its source.
 */
using System;

namespace StartMenu.DonateDialog.Helper
{
  public interface ITimeProvider
  {
    DateTime Now { get; }
  }
}
