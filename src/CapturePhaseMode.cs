/*
 * Numbers the capture minigame's phases explicitly, running 0 to 3 in play order, with a test mode
 * after them.
 */
using UnityEngine;

public enum CapturePhaseMode 
{
    Preparing = 0, 		//Debug Mode, no player interaction
    ItemSelection = 1,	//CTA to select item from catalog (no timer)
    PoseMinigame = 2,	//Player interaction (5 second timer)
    CaptureResults = 3,	//Shows the results of item match

//Test Modes
    StreamingMode = 4 	//Music Stream Mode
}
