/*
 * Writes "v" plus the application version into the attached Text on Start or from the context
 * menu.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class UIOutVersion: MonoBehaviour
{
	public enum VersionType
	{
		Alpha,
		Beta,
		Debug,
		Release,
	}


	[ContextMenu("Update version Text")]
	private void Start()
	{
		GetComponent<Text>().text = string.Format("v{0}", Application.version);
	}
}
