/*
 * Names the clothing and appearance slots a character can fill.
 */
    public enum EClothType
    {
        Hat,
        Glasses,
        Earring,
        Torso,
        Legs,
        Dress,
        Custome,
        Shoes,
        Hair,
        FacialHair,
        Eyes,
        Skin,
        Mouth
    }
