/*
 * A soldier type that adds nothing to ASoldier's behavior.
 */
using UnityEngine;

public class AST_MultiTank : ASoldier
{

} // class
