// Stand-in for the Unity engine: UnityEngine.U2D.SpriteAtlas, which finds the sprites it holds by name and hands out a copy of one (the
// caller's own, which the game's memory tracker destroys at a scene change).
using System;
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite[] packedSprites { get; set; } = new Sprite[0];
        public Sprite GetSprite(string name) => Array.Find(packedSprites, s => s && s.name == name)?.Copy();
        public int spriteCount => packedSprites.Length;
        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, packedSprites.Length);
            Array.Copy(packedSprites, sprites, n);
            return n;
        }
    }
}
