// Stand-in for the NGUI kit's UISlider (NGUI can't be had here; see README): a progress bar with a thumb; nothing draws.
public class UISlider : UIProgressBar
{
}
