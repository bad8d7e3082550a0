/*
 * Orders Unity components alphabetically by the names of their game objects, for non-generic
 * sorts.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class NameComparer : IComparer
{
    public virtual int Compare(object trA, object trB)
    {
        return ((Component)trA).gameObject.name.CompareTo(((Component)trB).gameObject.name);
    }
}
