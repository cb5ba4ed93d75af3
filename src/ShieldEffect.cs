/*
 * Shows short-lived shield shells around a unit, each turned to a given yaw. Bind creates an empty
 * parent object at effect point 0 under the bind point. Activate with true takes the yaw from its
 * first argument and starts a shell from GetShell. GetShell reuses the first idle shell, creates a
 * new one while fewer than shieldCount exist, and otherwise returns null, so the activation shows
 * nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ShieldEffect : EffectBase
{
    public GameObject shieldPrefab;
    public float shieldCount;

    private List<ShieldShell> shells;
    private Transform shieldParent;

    public override void Init(UnitBase owner)
    {
        base.Init(owner);

        shells = new List<ShieldShell>();
    }

    public override void Bind(Transform bindPoint)
    {
        Transform attachment = attachments.EffectPoint(0);
        GameObject obj = new GameObject();
        obj.name = "ShieldShells";
        obj.transform.position = attachment.position;
        obj.transform.rotation = attachment.rotation;
        obj.transform.parent = bindPoint;
        shieldParent = obj.transform;
    }

    public override void Activate(bool activate, params object[] args)
    {
        base.Activate(activate, args);

        if (activate)
        {
            // The cast needs a boxed float; an int or a missing argument throws.
            float dir = (float)args[0];
            ShieldShell shell = GetShell();
            if (shell != null)
            {
                // These are local angles, so the yaw is relative to the parent placed at the
                // effect point.
                shell.gameObject.transform.localEulerAngles = new Vector3(0f, dir, 0f);
                shell.StartShield();
            }
        }
    }

    private ShieldShell GetShell()
    {
        for (int i = 0; i < shells.Count; i++)
        {
            ShieldShell current = shells[i];
            // Destroyed (null) shells are skipped but still count toward shieldCount.
            if (current != null && !current.IsActive())
            {
                return current;
            }
        }
        if (shells.Count < shieldCount)
        {
            // New shells spawn at the parent's position with identity rotation; the yaw is set by
            // Activate.
            GameObject obj = Instantiate(shieldPrefab, shieldParent.position, Quaternion.identity) as GameObject;
            obj.transform.parent = shieldParent;
            ShieldShell shell = obj.GetComponent<ShieldShell>();
            shells.Add(shell);
            return shell;
        }

        return null;
    }
}
