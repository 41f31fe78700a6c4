/*
 * Orders sprite renderers by ascending sortingOrder, for sorting by draw depth.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteRendererCompararer : IComparer<SpriteRenderer>
{
    public int Compare(SpriteRenderer x, SpriteRenderer y)
    {
        return x.sortingOrder - y.sortingOrder;
    }
}
