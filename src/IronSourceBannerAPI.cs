/*
 * Banner placement and size enums for the IronSource ads SDK, numbered from 1; TABLET_BANNER
 * carries the Obsolete attribute, so uses of it are flagged.
 */
using System;
using UnityEngine;

    public enum IronSourceBannerPosition
    {
        TOP = 1,
        BOTTOM = 2
    }

    public enum IronSourceBannerSize
    {
        BANNER = 1,
        LARGE_BANNER = 2,
        RECTANGLE_BANNER = 3,
        [Obsolete]
        TABLET_BANNER = 4,
        SMART_BANNER = 5
    }
