/*
 * Spawns a pointer effect at every touch-down reported by the input manager. It reuses an inactive
 * effect from its pool before instantiating a new copy of the template.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPointerVfxManger : MonoBehaviour
{
    public UIPointerVfx VfxBaseObject;
    List<UIPointerVfx> mVfx = new List<UIPointerVfx>();
    void Start()
    {
        Singleton<InputManager>.Instance.OnTouchDown += Instance_OnTouchDown;
    }

    UIPointerVfx AcquireVFX()
    {
        // Any hidden effect is free to reuse, because UIPointerVfx deactivates itself when its
        // timer ends. The pool only grows and never shrinks.
        foreach (var item in mVfx)
        {
            if (!item.gameObject.activeSelf)
                return item;
        }

        var newVfx = Instantiate<UIPointerVfx>(VfxBaseObject, gameObject.transform);
        newVfx.transform.localScale = new Vector3(1, 1, 1);
        mVfx.Add(newVfx);
        return newVfx;
    }

    private void Instance_OnTouchDown(Vector2 touchPosition)
    {
        AcquireVFX().Show(touchPosition);
    }
}
