// Stand-in for 2D Toolkit (tk2d), which can't be had here: the UI slider and text mesh that the
// scripts use, as plain fields.
using UnityEngine;

// A namespace exists in another assembly only through a type in it.
namespace tk2dRuntime.TileMap { class TileMapNamespace { } }

public class tk2dUIScrollbar : MonoBehaviour
{
    public float Value;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}
