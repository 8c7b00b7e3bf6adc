/*
 * Greys out job icons by toggling overlay images, one per icon slot. Comma-separated job ids are
 * mapped through the job icon slot table to indices (iconSlot - 1). An enable list other than "1"
 * hides the overlays for its listed jobs. "1" with a disable list hides every overlay except the
 * listed ones, and "1" with no disable list hides all of them.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class EnableJobObject : MonoBehaviour
{
    [SerializeField]
    private Image[] disableImages;

    /// <summary>
    /// The table is read when the component is created, so Datatable must already be loaded by
    /// then.
    /// </summary>
    private Dictionary<int, _Datatable.JobIconSlot> _jobIconSlot = Datatable.Inst.dtJobIconSlot;

    public void SetData(string enableJobList, string disableJobList)
    {
        bool isEnableNumber = false, isAllEnable = false;
        List<int> jobNumbers = new List<int>();

        foreach (Image go in disableImages)
        {
            go.gameObject.SetActive(true);
        }

        // A null enableJobList also takes this branch, and Split then throws. An unknown job id
        // throws at the dictionary lookup.
        if (enableJobList != 1.ToString())
        {
            isEnableNumber = true;
            string[] enableStrings = enableJobList.Split(',');
            foreach (string ability in enableStrings)
            {
                // If job 3 maps to iconSlot 2, overlay index 1 is hidden.
                jobNumbers.Add(_jobIconSlot[int.Parse(ability)].iconSlot - 1);	// Index Number range from 0 to 7.
            }
        }
        else
        {
            if (string.IsNullOrEmpty(disableJobList) == false)
            {
                isEnableNumber = false;
                string[] disableStrings = disableJobList.Split(',');
                foreach (string ability in disableStrings)
                {
                    jobNumbers.Add(_jobIconSlot[int.Parse(ability)].iconSlot - 1); // Index Number range from 0 to 7.
                }
            }
            else
            {
                // No disable list together with "1" means every job is enabled.
                isEnableNumber = true;
                isAllEnable = true;
            }
        }

        if (isAllEnable)
        {
            foreach (Image go in disableImages)
            {
                go.gameObject.SetActive(false);
            }
        }
        else
        {
            if (isEnableNumber)
            {
                foreach (var number in jobNumbers)
                {
                    disableImages[number].gameObject.SetActive(false);
                }
            }
            else
            {
                // In disable mode, listed indices keep their overlay; for example, with list {1}
                // only overlay 1 stays visible.
                for (int i = 0; i < disableImages.Length; i++)
                {
                    if (jobNumbers.Contains(i) == false)
                    {
                        disableImages[i].gameObject.SetActive(false);
                    }
                }
            }
        }
    }
}
