namespace GlobalFunctions
{
    public static class TemplateLoader
    {
        public const int maxSkillPoints = 3;

        /// <summary>
        /// Name of the skill in that slot and the points spent on it, from the tower skills
        /// template; "&lt;br&gt;" marks the line break. A slot without a skill throws
        /// KeyNotFoundException, which the tower menu reports as a missing tooltip.
        /// </summary>
        public static string GetTowerSkillTooltip(TowerType towerType, Lvl4Type lvl4Type, TowerSkillNumber skillNumber, int points)
        {
            TowerSkillType skillType = TowerSkillFunctions.GetTowerSkillType(towerType, lvl4Type, skillNumber);
            TowerSkillStats stats = TemplateHolder.instance.towerSkillsTemplate.towerSkillStats[skillType];
            return stats.Name + "<br>" + points + "/" + maxSkillPoints;
        }
    }
}
