using UnityEngine;

public class SkillHardLeader : SkillBase
{
    // Start is called before the first frame update
    void Start()
    {
        // Sets armor to 50 rather than adding to it.
        self.Stats.armor = 50;
    }
}
