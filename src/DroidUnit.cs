/// <summary>
/// Barracks branch A soldier; the droid manager lets living droids scavenge parts from kills.
/// </summary>
public class DroidUnit : BarrackUnit
{
}
