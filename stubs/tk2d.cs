// Stand-in for 2D Toolkit (tk2d), a commercial Unity asset that cannot be had here: only the members
// that the project calls, written from its callers, plus the tap that the host gives an item.
using UnityEngine;

public class tk2dTextMesh : MonoBehaviour
{
    public string text = string.Empty;
    public Color color = Color.white;
}

public class tk2dBaseSprite : MonoBehaviour
{
    public Color color = Color.white;
    public int spriteId;

    public void SetSprite(int newSpriteId)
    {
        spriteId = newSpriteId;
    }
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
}

// A tap sends the message (a method name) to the target object with this item, as the scene wires it.
public class tk2dUIItem : MonoBehaviour
{
    public GameObject target;
    public string message;

    public bool Tap()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        if (!gameObject.activeInHierarchy || (box != null && !box.enabled))
        {
            return false;
        }
        target.SendMessage(message, this);
        return true;
    }
}
