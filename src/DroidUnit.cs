/// <summary>Barracks branch A soldier; living droids scavenge parts from kills.</summary>
public class DroidUnit : BarrackUnit
{
}
