/*
 * A PanelLevel that also holds a title label and star images.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PanelLevelUI : PanelLevel
{
	public TMPro.TextMeshProUGUI labelMissionTitle;
	public Image[]       starsSprites;
}
