// Small stand-in for the NGUI kit's UISlider: a progress bar the player can drag; its value and
// onChange are the bar's.
public class UISlider : UIProgressBar
{
}
