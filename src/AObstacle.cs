/*
 * A targetable object that adds no behaviour of its own.
 */
using UnityEngine;

public class AObstacle : ATargetable
{

}
