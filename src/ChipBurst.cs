/*
 * Chip effect driven from the shared instance: pooled chips burst out from one point, fly to
 * another, then are deactivated for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChipBurst : MonoBehaviour
{
    public static ChipBurst instance;
    public List<GameObject> chips;

    public Object chipPrefab;

    private void Awake()
    {
        instance = this;
    }

    public IEnumerator Burst(Vector3 fromPos, Vector3 toPos, int numChips)
    {
        float burstTime = 0.2f;
        float timeToTarget = 0.6f;

        List<GameObject> burstChips = new List<GameObject>();
        for(int i = 0; i < numChips; i++)
        {
            GameObject newChip = SpawnChip();
            newChip.transform.position = fromPos;
            // A unit direction in the X–Y plane, so chips scatter 0.25 to 2 units out with z
            // unchanged.
            Vector2 rand = Random.insideUnitCircle.normalized;
            float randDist = Random.Range(0.25f, 2f);
            iTween.MoveTo(newChip, fromPos + (Vector3)(rand * randDist), burstTime);
            burstChips.Add(newChip);
        }

        yield return new WaitForSeconds(burstTime);

        foreach(GameObject g in burstChips)
        {
            // Each chip waits up to 0.4 seconds before flying, staggering arrivals; one "ChipTake"
            // sound plays per chip.
            iTween.MoveTo(g, iTween.Hash("position", toPos, "easetype", iTween.EaseType.easeInOutSine, "time", timeToTarget, "delay", Random.Range(0f, 0.4f)));
            SFXManager.instance.PlaySFX("ChipTake");
        }

        // The 0.4 covers the longest delay, so every chip has landed before it is pooled again.
        yield return new WaitForSeconds(0.4f + timeToTarget);

        foreach (GameObject g in burstChips)
        {
            g.SetActive(false);
        }
    }

    private GameObject SpawnChip()
    {
        // Reuses the first inactive chip, creating one under this object only when all are active.
        foreach(GameObject g in chips)
        {
            if (!g.activeSelf)
            {
                g.SetActive(true);
                return g;
            }
        }

        GameObject chip = Instantiate(chipPrefab) as GameObject;
        chip.transform.SetParent(transform);
        chips.Add(chip);

        return chip;
    }

    public void DisableAllChips()
    {
        foreach(GameObject c in chips)
        {
            c.SetActive(false);
        }
    }
}
