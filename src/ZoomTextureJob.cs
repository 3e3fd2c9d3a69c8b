/*
 * Copies a resWidth by resHeight window out of a larger row-major source buffer, placed by offsets
 * given as fractions of the leftover size.
 */
using UnityEngine;
using Unity.Collections;
using Unity.Jobs;

internal struct ZoomTextureJob : IJob {
    public NativeArray<Color32> source;
    public NativeArray<Color32> result;
    public int srcWidth;
    public int srcHeight;
    public int resWidth;
    public int resHeight;
    public float offsetXUnit;     // from 0 to 1 the unit for the width value
    public float offsetYUnit;     // from 0 to 1 the unit for the height value
    
    // END PARAMS
    int xSrc;
    int ySrc;
    Color32 color;

    public void Execute() {
        int sizeX = srcWidth - resWidth;
        int sizeY = srcHeight - resHeight;
        // With srcWidth 100, resWidth 60 and offsetXUnit 0.5, the slack is 40 and xOffset is 20,
        // so source columns 20 to 79 are copied.
        int xOffset = (int)(sizeX * offsetXUnit);
        int yOffset = (int)(sizeY * offsetYUnit);

        for (int y = 0; y < resHeight; y++) {
            ySrc = y + yOffset;
            for (int x = 0; x < resWidth; x++) {
                xSrc = x + xOffset;
                color = source[ySrc * srcWidth + xSrc];
                result[y * resWidth + x] = color;
            }
        }
    }
}
