#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using UnityEngine;

public class ExplosiveDesignEditor
{
    public void CreateGUI(BKUp_ExplosiveDesign upgrade)
    {
#if UNITY_EDITOR
        for (int i = 0; i < upgrade.maxTier; i++)
        {
            EditorGUILayout.BeginHorizontal();

            EditorGUILayout.LabelField("Max Count", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.maxCountPrTier[i] = EditorGUILayout.DelayedIntField(upgrade.maxCountPrTier[i]);

            EditorGUILayout.LabelField("ResetTime", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.resetTimePrTier[i] = EditorGUILayout.FloatField(upgrade.resetTimePrTier[i]);

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.Space();

            EditorGUILayout.BeginHorizontal();

            EditorGUILayout.LabelField("Damage", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.damagePrTier[i] = EditorGUILayout.FloatField(upgrade.damagePrTier[i]);

            EditorGUILayout.LabelField("DoT Damage", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.dotDamagePrTier[i] = EditorGUILayout.FloatField(upgrade.dotDamagePrTier[i]);

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.Space();

            EditorGUILayout.BeginHorizontal();

            EditorGUILayout.LabelField("DoT amount", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.dotAmountPrTier[i] = EditorGUILayout.DelayedIntField(upgrade.dotAmountPrTier[i]);

            EditorGUILayout.LabelField("Price", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.pricePrTier[i] = EditorGUILayout.DelayedIntField(upgrade.pricePrTier[i]);

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.Space();
        }
#endif
    }
}
