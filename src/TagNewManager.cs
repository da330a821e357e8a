/*
 * Keeps a static handle to the last instance to awake and drives the TagNew objects in allTags by
 * tag type. Types are matched to integer ids through the enum's hash code. LoadTagsInfo copies
 * each player tag's activated flag onto the matching tags. ValidateTagLoja hides the home store
 * tag once none of the three store tag types is active.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class TagNewManager : MonoBehaviour {

    public static TagNewManager instance;
    public static TagNewManager Instance
    {
        get
        {
            return instance;
        }
    }
    
    public List<TagNew> allTags;

	void Awake () {
        instance = this;
	}

    public void SetActiveMultiTags(int[] tagsToActive, bool state)
    {
        for (int i = 0; i < allTags.Count; i++)
        {
            for (int j = 0; j < tagsToActive.Length; j++)
            {
                // Every tag whose type matches any listed id is set; a duplicate id in
                // tagsToActive just sets it again with the same state.
                if (tagsToActive[j] == allTags[i].tagType.GetHashCode())
                {
                    allTags[i].SetActiveTag(state);
                }
            }
        }
    }

    public void SetActiveUniTag(int tagToActive, bool state)
    {

        for (int i = 0; i < allTags.Count; i++)
        {
            if (tagToActive == allTags[i].tagType.GetHashCode())
            {
                allTags[i].SetActiveTag(state);
            }
        }

    }

    public void ValidateTagLoja()
    {
        for (int i=0; i < allTags.Count; i++)
        {
            if (allTags[i].tagType == TagsNewType.LOJA_POWERUP_NEW_POWER ||
                allTags[i].tagType == TagsNewType.LOJA_ITEM_NEW_ITEM ||
                allTags[i].tagType == TagsNewType.LOJA_MOEDA_NEW_MOEDA)
            {
                // view is false only while the tag was last set active, so any visible store tag
                // leaves the home tag untouched.
                if (!allTags[i].tagNew.view)
                {
                    return;
                }
            }
        }

        SetActiveUniTag(TagsNewType.HOME_NEW_LOJA.GetHashCode(), false);

    }

    public void LoadTagsInfo()
    {
        for (int i=0; i < allTags.Count; i++)
        {
            for (int j = 0; j < PlayerManager.Instance.player.tags.Count; j++)
            {
                if (allTags[i].tagType.GetHashCode() == PlayerManager.Instance.player.tags[j].id)
                {
                    allTags[i].SetActiveTag(PlayerManager.Instance.player.tags[j].activated);
                }
            }  
        }
    }
}

[Serializable]
public class TagNewModel
{
    [HideInInspector]
    public bool view;
}
