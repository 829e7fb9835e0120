/*
 * Fills the episode loading panel. Setup shows the loading text, hides the play button and, when
 * assets are cached, loads the narrative images; ReplaceLoadingWithPlay later swaps the two.
 * LoadEpImages reads the current level, shows either the boss group or the regular group, and
 * loads one texture per levelImages slot from the narrative bundle, named after the mission's
 * narrative sprite plus a number. Each slot is then sized and tinted by comparing its image number
 * with the level's place in its block of ten. levelImages, layouts and rects are indexed in
 * parallel.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class LoadingScreenEpisodePanel : MonoBehaviour 
{	
	public TextMeshProUGUI labelTitle;
	public TextMeshProUGUI labelMissionText;
    public Button playButton;
    public GameObject loadingText;

    [SerializeField] Material grayscaleMaterial = null;
    [SerializeField] Image[] levelImages = null;
    [SerializeField] LayoutElement[] layouts = null;
    [SerializeField] RectTransform[] rects = null;
    [SerializeField] GameObject regularPanels = null;
    [SerializeField] GameObject bossFightPanel = null;
    [SerializeField] float specialHeight = 165f;
    [SerializeField] float normalHeight = 125.216f;
    [SerializeField] Vector2 normalSize = new Vector2(234f, 0f);
    [SerializeField] Vector2 specialSize = new Vector2(370f, 0f);

	public void ReplaceLoadingWithPlay()
    {
        playButton.gameObject.SetActive(true);
        loadingText.SetActive(false);
    }

    public static int Mod(int a, int n)
    {
        // This is a floor-based modulo, so the result stays in 0..n-1 even for a negative a,
        // unlike the % operator: Mod(-3, 10) = -3 - (-1)*10 = 7.
        return a - (int)Mathf.Floor((float)a / n) * n;
    }

	public void Setup(EpisodeInfo aEpisode)
	{
        playButton.gameObject.SetActive(false);
        loadingText.SetActive(true);

        if (SaveManager.Data.areAssetsCached)
        {
            LoadEpImages(aEpisode);
        }
    }

    private void LoadEpImages(EpisodeInfo aEpisode)
    {
        MissionHandler mission = PersistentData.CurrentLevel;
        int offsetImage = 1;
        int levelNumber;
        // Maps the level index to 1..10 within its block of ten: index 20 gives 10, and index 23
        // gives 3.
        if (mission.levelIndex % 10 == 0)
        {
            levelNumber = 10;
        }
        else
        {
            levelNumber = Mod(mission.levelIndex, 10);
        }


        if (PersistentData.CurrentLevel is BossMission)
        {
            bossFightPanel.SetActive(true);
            regularPanels.SetActive(false);
        }
        else
        {
            regularPanels.SetActive(true);
            bossFightPanel.SetActive(false);
        }


        if (levelNumber > 5)
        {
            // Levels 6 to 10 use images numbered from 6, and levels 1 to 5 use images from 1. With
            // levelNumber 7, slot 0 shows image 6 at normal size, slot 1 shows image 7 enlarged,
            // and slot 2 shows image 8 in grayscale.
            offsetImage = 6;
        }        

        for (int i = 0; i < levelImages.Length; i++)
        {
            string narrativePath = LevelManager.GetMissionNarrativeFullPath($"{mission.missionNarrativeSprite.name}{(i+offsetImage).ToString()}");            
            OperationalManager.Log("trying to retrieve asset from bundle: " + SingletonMonoPersistent<AssetManager>.Instance.stickerAssetBundle, false, null);
            // The new sprite reuses the rect and pivot of the slot's current sprite, so the
            // retrieved texture has to cover that rect.
            Sprite newImage = Sprite.Create(SingletonMonoPersistent<AssetManager>.Instance.RetrieveTexture(SingletonMonoPersistent<AssetManager>.Instance.narativepngAssetBundle, $"{mission.missionNarrativeSprite.name}{(i + offsetImage).ToString()}"), levelImages[i].sprite.rect, levelImages[i].sprite.pivot);
            levelImages[i].sprite = newImage;
            Debug.Log("loaded image: " + i);
            // get the next (+offset) image and rearrange the layout
            if ((i + offsetImage) < levelNumber)
            {
                rects[i].sizeDelta = normalSize;
                levelImages[i].material = null;
                layouts[i].preferredHeight = normalHeight;
            }
            else if ((i + offsetImage) == levelNumber)
            {
                rects[i].sizeDelta = specialSize;
            levelImages[i].material = null;
                layouts[i].preferredHeight = specialHeight;
            }
            else if ((i + offsetImage) > levelNumber)
            {
                rects[i].sizeDelta = normalSize;
            levelImages[i].material = grayscaleMaterial;
                layouts[i].preferredHeight = normalHeight;
            }
        }
    }

}
