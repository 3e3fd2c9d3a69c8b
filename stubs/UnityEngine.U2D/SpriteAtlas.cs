// Stand-in for the Unity engine: UnityEngine.U2D.SpriteAtlas, which finds the sprites it holds by name (GetSprite gives a copy, which its
// caller may destroy).
using System;
namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        public Sprite[] packedSprites { get; set; } = new Sprite[0];
        public Sprite GetSprite(string name) => Array.Find(packedSprites, s => s && s.name == name) is Sprite s ? Instantiate(s) : null;
        public int spriteCount => packedSprites.Length;
        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, packedSprites.Length);
            Array.Copy(packedSprites, sprites, n);
            return n;
        }
    }
}
