/*
 * Empty sub-window type that FleetWindow shows for its colour menu entry.
 */
using UnityEngine;

public class FleetColourView : SubWindow { }
