/*
 * AspectFill sets a UITexture's uvRect from the widget's own width and height. A wide widget
 * samples a centred horizontal band of the image, and a tall one samples a centred vertical band.
 */
using UnityEngine;

public static class UITextureExtensions
{
    public static void AspectFill( this UITexture texture )
    {
        if( texture == null )
        {
            return;
        }

        float aspectRatio = 1.0f;
        if( texture.width != 0 && texture.height != 0 )
        {
            aspectRatio = (float)texture.width / texture.height;
        }

        float x = 0;
        float y = 0;
        float widthFactor = 1;
        float heightFactor = 1;
        if( aspectRatio > 1.0f )
        {
            //texture is wide. Stretch to fit height
            float heightFactorAndWidthFactor = 1.0f / aspectRatio;
            y = ( 1.0f - heightFactorAndWidthFactor ) / 2.0f;
            heightFactor = heightFactorAndWidthFactor;
        }
        else if( aspectRatio < 1.0f )
        {
            //texture is tall. Stretch to fit width
            float widthFactorAndHeightFactor = aspectRatio;
            x = ( 1.0f - widthFactorAndHeightFactor ) / 2.0f;
            widthFactor = widthFactorAndHeightFactor;
        }
        // For example, a 200 by 100 widget gives ratio 2, so uvRect is (0, 0.25, 1, 0.5); a square
        // or zero-sized widget keeps (0, 0, 1, 1).
        Rect uvRect = new Rect( x, y, widthFactor, heightFactor );

        texture.uvRect = uvRect;
    }
}
