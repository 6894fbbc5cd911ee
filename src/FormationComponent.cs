using UnityEngine;
using System.Collections.Generic;

// Skeleton: finished under issue 4.
public class FormationComponent : BaseComponent
{
    public TacticalFormation tacticalFormation = new TacticalFormation();
    public EFORMATION tfCurrent { get; protected set; }

    public override void Respawn()
    {
    }

    public void LearnAllFormation()
    {
    }

    public void SetGroup(TacticalGroup group)
    {
    }

    public void SetFormation(EFORMATION fmt)
    {
        tfCurrent = fmt;
    }

    public void MoveToDestination(Vector3 destination)
    {
    }

    public void ForceToPosition(Vector3 destination)
    {
    }

    public void GestureToDestination(List<Vector3> points, Vector3 destination)
    {
    }
}
