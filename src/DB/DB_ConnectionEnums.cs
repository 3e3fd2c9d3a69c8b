/*
 * [Flags] house levels start at bit 1, so HouseA | HouseC is 10; the house layers are numbered in
 * order.
 */
using System;

namespace DB
{
    [Flags]
    public enum HouseLevel
    {
        HouseA = 1 << 1,
        HouseB = 1 << 2,
        HouseC = 1 << 3,
        HouseD = 1 << 4,
    }

    public enum HouseLayer
    {
        Botom,
        Middle,
        Top,
        Walls,
    }
}
