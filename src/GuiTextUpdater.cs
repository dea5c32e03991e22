/*
 * Writes a string or any integer value to the Text on the same GameObject. Numbers are converted
 * with ToString. The Text is looked up on first use and then cached, so updates work without an
 * Awake step.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class GuiTextUpdater : MonoBehaviour
{
	private Text textComponent;

	public void UpdateText(string value)
	{
		GetTextComponentIfMissing();
		// string.Copy throws on null, so a null value fails here rather than clearing the text.
		textComponent.text = string.Copy(value);
	}

	public void UpdateText(byte value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(sbyte value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(ushort value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(short value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(uint value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(int value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(ulong value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	public void UpdateText(long value)
	{
		GetTextComponentIfMissing();
		textComponent.text = value.ToString();
	}

	/// <summary>
	/// GetComponent runs only until a Text is found; after that, the cached reference is reused.
	/// </summary>
	private void GetTextComponentIfMissing()
	{
		if (textComponent == null)
		{
			textComponent = GetComponent<Text>();
		}
	}
}
