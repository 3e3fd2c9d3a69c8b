/*
 * Names the computer stats that parts contribute to.
 */
    public enum ComputerPart
    {
        RenderPoints,
        MemorySpace,
        ComponentPoints
    }
