/*
 * Selects a target step for a component, including a separate colour step.
 */
namespace StartMenu.Setting
{
  public enum EComponentTarget
  {
    FirstStep,
    SecondStep,
    ThirdStep,
    ColorStep
  }
}
