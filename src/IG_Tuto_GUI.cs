// The tutorial's panel of the in-game HUD (IG_InGameAndOut.tutoGUI), shown and hidden like the other panels.
public class IG_Tuto_GUI : IG_Base
{
}
