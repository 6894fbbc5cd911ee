/*
 * A marine with no overrides; all behavior comes from AST_Marine.
 */
using UnityEngine;

public class AST_Hero_Marine : AST_Marine
{

} // class
