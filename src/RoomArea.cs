using System;
using UnityEngine;
using DB;

[Serializable]
public struct RoomArea
{
    public RectInt area;
    public Room room;

    public override string ToString()
    {
        return "(x: " + area.x + " y: " + area.y + " w: " + area.width + " h: " + area.height + ") " + room.ToString();
    }

    public bool IsValid(HouseLevel house_level)
    {
        switch (room)
        {
            case Room.B:
                {
                    switch (house_level)
                    {
                        case HouseLevel.HouseB:
                        case HouseLevel.HouseC:
                        case HouseLevel.HouseD:
                            return true;
                    }
                }
                return false;
            case Room.C:
                {
                    switch (house_level)
                    {
                        case HouseLevel.HouseC:
                        case HouseLevel.HouseD:
                            return true;
                    }
                }
                return false;
            case Room.D:
                {
                    switch (house_level)
                    {
                        case HouseLevel.HouseD:
                            return true;
                    }
                }
                return false;
        }

        return true;
    }
}

[Serializable]
public struct LockedArea
{
    public RectInt area;
    public LockedAreaType type;
    public HouseLevel validHouses;

    public bool onlyIfComp;

    public bool CheckOverlaps(RectInt objectRect)
    {
        return area.Overlaps(objectRect);
    }

    public ( int x, int y ) MoveOut(int x, int y, RectInt markerRect)
    {
        int mx = 0;
        int my = 0;
        if(x==0 && y==0)
        {
            if (type==LockedAreaType.Stairs && area.width>area.height ||
                type==LockedAreaType.Wall && area.width<area.height)
            {
                mx += markerRect.x < area.x ? -1 : 1;
            }
            else
            {
                my += markerRect.y < area.y ? -1 : 1;
            }
        }

        if (x>0 || mx>0)
            x += area.x - markerRect.x + area.width;
        else if(x<0 || mx<0)
            x -= markerRect.x - area.x + markerRect.width;
        else if (y > 0 || my>0)
            y += area.y - markerRect.y + area.height;
        else if (y < 0 || my < 0)
            y -= markerRect.y - area.y + markerRect.height;

        return (x, y);
    }



    public (int x, int y) MoveIn(int x, int y, RectInt markerRect)
    {
        int mx = 0;
        int my = 0;
        var dirSpawn = GetDir(x, y);     
        
        var maxMarkerPos = markerRect.max;
        var maxAreaPos = area.max;

        if ( dirSpawn.x >= 0 && markerRect.x <= area.x && maxMarkerPos.x > area.x)
        {
            mx = area.x - (markerRect.x+markerRect.width);
        }
        else if ( dirSpawn.x <= 0 && maxMarkerPos.x >= maxAreaPos.x && markerRect.x < maxAreaPos.x)
        {
            mx = area.x + area.width - markerRect.x;
        }

        if ( dirSpawn.y >= 0 && markerRect.y <= area.y && maxMarkerPos.y > area.y)
        {
            my = area.y - (markerRect.y + markerRect.height);
        }
        else if ( dirSpawn.y <= 0 && maxMarkerPos.y >= maxAreaPos.y && markerRect.y < maxAreaPos.y)
        {
            my = area.y + area.height - markerRect.y;
        }

        x += mx;
        y += my;

        return (x, y);
    }

    private (int x, int y) GetDir(int x, int y)
    {
        int dx = 0, dy = 0;
        if (x > 0) dx = 1;
        else if (x < 0) dx = -1;

        if (y > 0) dy = 1;
        else if (y < 0) dy = -1;

        if (dx == 0 && dy == 0 )
        {
            dx = 1;
            dy = 1;
        }
            

        return (dx, dy);
    }

    public bool CheckFurnitureFaceWall(RectInt obj, int rot)
    {
        return (rot == 0 && area.y + area.height == obj.y && WidthFits(obj)) || (rot == 1 && area.x + area.width == obj.x && HeightFits(obj)) ||
        (rot == 2 && obj.y + obj.height == area.y && WidthFits(obj)) || (rot == 3 && obj.x + obj.width == area.x && HeightFits(obj));
    }

    bool WidthFits(RectInt obj)
    {
        return obj.x >= area.x && obj.x + obj.width <= area.x + area.width;
    }

    bool HeightFits(RectInt obj)
    {
        return obj.y >= area.y && obj.y + obj.height <= area.y + area.height;
    }

    public bool IsValid(HouseLevel level, bool hasCompanion)
    {
        return validHouses.HasFlag(level) && (hasCompanion || !hasCompanion && !onlyIfComp);
    }

    public override string ToString()
    {
        return "(x: " + area.x + " y: " + area.y + " w: " + area.width + " h: " + area.height + ") " + type.ToString() + (onlyIfComp ? " (Only If Companion: " + onlyIfComp + ")" : "");
    }
}
