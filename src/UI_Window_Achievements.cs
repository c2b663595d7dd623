/*
 * An empty UIWindow subclass; all its behaviour comes from the base class.
 */
using FENSANOR;
using FENSANOR.NGUI;

public class UI_Window_Achievements : UIWindow
{
}
