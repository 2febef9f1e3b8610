/*
 * Empty component with no fields or behaviour of its own.
 */
using QuavaVan;
using UnityEngine;

public class MapTelport : MonoBehaviour
{
}
