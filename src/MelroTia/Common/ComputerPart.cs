/*
 * Names the computer stats that parts contribute to.
 */
namespace MelroTia.Common
{
    public enum ComputerPart
    {
        RenderPoints,
        MemorySpace,
        ComponentPoints
    }
}
