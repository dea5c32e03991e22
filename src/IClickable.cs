/*
 * Contract for objects that react to a click and to deselection.
 */
using UnityEngine;

public interface IClickable
{
	void Clicked();
	void Deselect();
}
