/*
 * Base for effects attached to a unit. Init stores the unit and the UnitAttachment found in its
 * children. Bind and Unbind toggle the bound flag and Activate sets the active flag.
 * UpdateInternal runs each frame only while both flags are set.
 */
using System;
using UnityEngine;

public abstract class EffectBase : MonoBehaviour
{
    protected UnitBase unit;
    protected UnitAttachment attachments;
    protected bool bound;
    protected bool active;

    public virtual void Init(UnitBase owner)
    {
        unit = owner;
        attachments = unit.GetComponentInChildren<UnitAttachment>();
        bound = false;
    }

    void Update()
    {
        if (bound && active)
        {
            UpdateInternal();
        }
    }

    public virtual void Bind(Transform bindPoint)
    {
        bound = true;
    }

    public virtual void Unbind()
    {
        bound = false;
    }

    public virtual void Activate(bool activate, params System.Object[] args)
    {
        active = activate;
    }

    protected virtual void UpdateInternal()
    {

    }
}
