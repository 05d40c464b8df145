// Stand-in for Unity's SpriteRenderer: plain replacement so the game's code runs without Unity.
// Nothing is drawn; the renderer keeps the sprite it is given.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }
}
