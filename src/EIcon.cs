/*
 * Names the icons for gamepad buttons, the d-pad, sticks and in-game actions.
 */
    /// <summary>
    /// Values follow declaration order: buttonSouth is 0, rightShoulder is 9 and dpad is 10, so
    /// inserting an icon renumbers every later one.
    /// </summary>
    public enum EIcon
    {
        // gamepad buttons
        buttonSouth,
        buttonNorth,
        buttonEast,
        buttonWest,
        start,
        select,
        leftTrigger,
        rightTrigger,
        leftShoulder,
        rightShoulder,
        //dpad
        dpad,
        dpadup,
        dpaddown,
        dpadleft,
        dpadright,
        //joystick
        leftStick,
        rightStick,
        leftStickPress,
        rightStickPress,
        //buttons
        switchCamera,
        lookAtCamera,
        openInventory,
        openMobile,
        editHouse,
        unequip,
        paintGraffiti
    }
    
