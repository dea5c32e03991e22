/// <summary>
/// Three kinds of game object: tower, hero and enemy.
/// </summary>
public enum TypeDefinition
{
    Tower,
    Hero,
    Enemy
}
