/*
 * Shows or hides the tag object and stores the opposite of its visibility in tagNew.view.
 */
using UnityEngine;

public class TagNew : MonoBehaviour {

    [SerializeField]
    public TagNewModel tagNew;
    public TagsNewType tagType;

    public void SetActiveTag(bool active)
    {
        tagNew.view = !active;
        gameObject.SetActive(active);
    }
}
