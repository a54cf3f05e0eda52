/*
 * Values of an on/off config setting, with On as 1 and Off as 0.
 */
namespace TameableNeck.Utils;

public enum Toggle
{
    On = 1,
    Off = 0
}
