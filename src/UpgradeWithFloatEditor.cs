#if UNITY_EDITOR
using UnityEditor;
using UnityEditorInternal;
#endif
using UnityEngine;

public class UpgradeEditorBase
{
    public const int GUIWidth = 50;
    public virtual void CreateGUI(UpgradeBase upgrade) {}
}

public class UpgradeWithFloatEditor
{
    public void CreateGUI(UpgradeWithFloat upgrade)
    {
#if UNITY_EDITOR
        for (int i = 0; i < upgrade.maxTier; i++)
        {
            EditorGUILayout.BeginHorizontal();

            EditorGUILayout.LabelField("Value", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.amountPrTier[i] = EditorGUILayout.DelayedFloatField(upgrade.amountPrTier[i]);

            EditorGUILayout.LabelField("Price", GUILayout.Width(UpgradeEditorBase.GUIWidth));
            upgrade.pricePrTier[i] = EditorGUILayout.DelayedIntField(upgrade.pricePrTier[i]);

            EditorGUILayout.EndHorizontal();

            EditorGUILayout.Space();
        }
#endif
    }
}
