using System.Collections.Generic;

/// <summary>
/// Both lists are created empty so callers can add items without null checks.
/// </summary>
public class TipElement {
	public List<TutorialStep> steps;
	public List<EnemyType> enemy;

	public TipElement () {
		steps = new List<TutorialStep> ();
		enemy = new List<EnemyType> ();
	}
}
