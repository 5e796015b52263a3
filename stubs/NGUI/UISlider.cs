// Stand-in for NGUI's UISlider: a progress bar the user can set (the player sets value directly).
public class UISlider : UIProgressBar { }
