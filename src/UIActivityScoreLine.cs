/*
 * One row of a special-event score table: SetData fills the title with the activity's translated
 * name and the prize with its score, both taken from SpecialEventManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIActivityScoreLine : MonoBehaviour {

	#region Public Fields
    public Text Title;
    public Text Prize;

    #endregion

    #region MonoBehaviour Functions

    #endregion

    #region Public Functions

    public void SetData(EventScoreForActvity activity)
    {
        Title.text = SpecialEventManager.Translate(activity);
        Prize.text = SpecialEventManager.GetScore(activity).ToString();
    }
    #endregion

    #region Privates
    #endregion
}
