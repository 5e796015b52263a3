using UnityEngine;

public static class UIButtonExtensions
{
    /// <summary>
    /// The default is the given color; hover and pressed move lerpFactor of the way toward white
    /// and toward black.
    /// </summary>
    public static void SetDynamicColors( this UIButton button, Color color, float lerpFactor = 0.5f, float whiteBoundary = .97f )
    {
        button.defaultColor = color;
        //If the button is extremely close to white: make the hover/pressed  colors EXPLICITY specifed pale blue colors 
        //Because because lerping to white is imperceptable
        if( color.r >= whiteBoundary && color.g >= whiteBoundary && color.b >= whiteBoundary )
        {
            button.hover = HexColor.HexToRGB( "BBDEEC" ); //pale blue
            button.pressed = HexColor.HexToRGB( "94B0BB" ); //dark blue
        }
        else
        {
            button.hover = Color.Lerp( color, Color.white, lerpFactor );
            button.pressed = Color.Lerp( color, Color.black, lerpFactor );
        }
    }
}
