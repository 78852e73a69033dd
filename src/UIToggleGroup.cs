/*
 * Subclasses ToggleGroup and adds no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleGroup : ToggleGroup
{


}
