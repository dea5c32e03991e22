using System;

/// <summary>
/// An inspector entry of TTPManagement.m_tipHelperTutorial; nothing in the game reads it.
/// </summary>
[Serializable]
public class TipHelper
{
}
