/*
 * Switches the ProCamera2D between two characters and tints the background to match. Start takes
 * the camera's first two targets as male and female, then drops the second so one target remains.
 * Each later ChangeBackgroundColor call sets the color and swaps that single target.
 */
using UnityEngine;
using UnityEngine.UI;
using Fireboy;
using Com.LuisPedroFonseca.ProCamera2D;

public class CameraController : Singleton<CameraController>
{
    [SerializeField] Image backgroundRender; //  background
    [SerializeField] Color maleBackgroundColor;
    [SerializeField] Color femaleBackgroundColor;
    CameraTarget malePlayer; //  Character Male
    CameraTarget femalePlayer; //  Character Female
    ProCamera2D proCamera2D;

    void Start()
    {
        // This runs before proCamera2D is assigned, so only the color changes here and the target
        // swap returns early.
        ChangeBackgroundColor(true);

        proCamera2D = ProCamera2D.Instance;

        malePlayer = proCamera2D.CameraTargets[0];
        femalePlayer = proCamera2D.CameraTargets[1];

        proCamera2D.CameraTargets.RemoveAt(1);
    }

    public void ChangeBackgroundColor(bool isMaleCharacterRound)
    {
        if (isMaleCharacterRound)
        {
            backgroundRender.color = maleBackgroundColor;
        }
        else
        {
            backgroundRender.color = femaleBackgroundColor;
        }

        //  Change the camera target when switching characters
        ChangeCameraTarget(isMaleCharacterRound);
    }

    public void ChangeCameraTarget(bool isMaleCharacterRound)
    {
        if (proCamera2D == null)
        {
            return;
        }

        // Assumes the list holds exactly one active target: that target is removed and the chosen
        // character is appended.
        proCamera2D.CameraTargets.RemoveAt(0);
        if (isMaleCharacterRound)
        {
            proCamera2D.CameraTargets.Add(malePlayer);
        }
        else
        {
            proCamera2D.CameraTargets.Add(femalePlayer);
        }
    }
}
