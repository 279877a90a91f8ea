/*
 * Adds public width, height and parent-cell coordinates to BlockStructure, defaulting to 2, 2, 1
 * and 1.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public class MegaBlockStructure : BlockStructure
{
    public int Width = 2;
    public int Height = 2;
    public int ParentX = 1;
    public int ParentY = 1;
}
