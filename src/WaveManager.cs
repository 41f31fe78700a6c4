/*
 * Builds Wave objects from the pattern names in a WaveInformation. At play start, Awake indexes
 * the Patterns list into a dictionary and finds the GraveManager by tag. CreateWave and
 * CreateWaveDirect look names up there, stack non-pentacle patterns upward from the spawn center,
 * and queue pentacle patterns on the wave to be built later. CreateWave places spawners, while
 * CreateWaveDirect places the enemies from DirectCreateFromInfo. In the editor, ticking
 * SortPatterns sorts the list once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// With ExecuteInEditMode, Awake and Update also run in the editor; Awake returns early outside
/// play mode, so the dictionary exists only while playing.
/// </summary>
[ExecuteInEditMode]
public class WaveManager : MonoBehaviour
{
    public bool        SortPatterns;
    public List<Pattern> Patterns;

    GraveManager m_graveManager;
    Dictionary<string, Pattern> m_infoDictionnary;

    void Awake()
    {
        if (!Application.isPlaying)
        {
            return;
        }

        //Construct dictionnary
        m_infoDictionnary = new Dictionary<string, Pattern>();

        int i = 0;
        foreach (Pattern pattern in Patterns)
        {
            // Duplicates are logged and skipped; i counts only the patterns that were added.
            if (m_infoDictionnary.ContainsKey(pattern.PatternName))
            {
                Debug.LogError("Doublon de pattern; " + pattern.Infos.name + ":" + i);
            }
            else
            {
                ++i;
                // The key is the first non-empty segment of the asset name, split on
                // NindashTools.PatternNameSplitters.
                string[] nameParts = pattern.Infos.name.Split(NindashTools.PatternNameSplitters, StringSplitOptions.RemoveEmptyEntries);
                m_infoDictionnary.Add(nameParts[0], pattern);
            }
        }

        // get grave manager
        var graveManagerObject = GameObject.FindWithTag("GraveManager");
        // The GraveManager is optional; without it RefreshGravePoint does nothing.
        if (graveManagerObject != null)
        {
            m_graveManager = graveManagerObject.GetComponent<GraveManager>();
        }
    }

    private void RefreshGravePoint()
    {
        if (m_graveManager != null)
        {
            m_graveManager.RefreshPoints();
        }
    }

    public Wave CreateWave(WaveInformation waveInformation, Transform spawnCenter, LevelType levelType, float timer)
    {
		RefreshGravePoint();

        Wave nextWave = new Wave();
        nextWave.SetLevelType(levelType, timer);

		if (levelType != LevelType.Pentacle)
		{
	        //Compute spawn center
	        float heightmodifier = 0;
	        foreach (var patternName in waveInformation.PatternNames)
	        {
	            if (!m_infoDictionnary.ContainsKey(patternName))
	            {
	                Debug.LogError("Pattern not found: " + patternName);
	                continue;
	            }
	            Pattern localPattern = m_infoDictionnary[patternName];
	            RuntimePattern runtime = localPattern.CreateFromInfo();

	            //Recentre
	            float max = 0;
	            // max and min start at 0, so the range always includes the pattern origin; both
	            // are read before the spawner is moved.
	            float min = 0;
	            foreach (var enemySpawner in runtime.spawners)
	            {
	                max = Mathf.Max(enemySpawner.transform.position.y, max);
	                min = Mathf.Min(enemySpawner.transform.position.y, min);

	                if (!enemySpawner.EnemyInfo.FixInWorld) {
	                    // Subtracting Vector3.down * heightmodifier moves the spawner up by
	                    // heightmodifier; FixInWorld spawners keep their position.
	                    enemySpawner.transform.position += spawnCenter.transform.position - Vector3.down * heightmodifier;
	                }
	                // One count per spawner; Wave uses the total to scale music progression.
	                nextWave.MaxEnemiesCount++;
	            }

	            // After the first pattern, spawners move up by -min so the lowest sits at the
	            // stacking height. Example: spacing 2, first pattern y 0..3, so heightmodifier
	            // becomes 5; second pattern y -1..2 is raised 5 plus 1, then heightmodifier
	            // becomes 10.
	            if (nextWave.AllPatterns.Count > 0)
	            {
	                foreach (var enemySpawner in runtime.spawners)
	                {
	                    if (!enemySpawner.EnemyInfo.FixInWorld)
						{
							enemySpawner.transform.position += Vector3.down * min;
						}
	                }
	            }
	            else
	            {
	                min = 0;
	            }
	           
	            // The next pattern starts above this one's height range plus the spacing.
	            heightmodifier += waveInformation.PatternSpacing + max - min;
	            nextWave.AllPatterns.Add(runtime);
	        }
		}
		else
		{
			foreach (var patternName in waveInformation.PatternNames)
			{
				if (!m_infoDictionnary.ContainsKey(patternName))
				{
					Debug.LogError("Pattern not found: " + patternName);
					continue;
				}
				Pattern localPattern = m_infoDictionnary[patternName];
				// Counts EnemyInfo components in the template's children, since pentacle runtime
				// patterns are built only later.
				foreach (var enemyInfo in localPattern.Infos.GetComponentsInChildren<EnemyInfo>())
				{
					nextWave.MaxEnemiesCount++;
				}
				nextWave.AddPentaclePattern(localPattern, spawnCenter.transform.position);
			}
		}

        // Initialises spawners in their final positions; pentacle waves have no runtime patterns
        // yet, so nothing runs for them.
        foreach (var runtimePattern in nextWave.AllPatterns)
        {
            runtimePattern.Initialise();
        }

        return nextWave;
    }

    public Pattern GetPattern(string patternName)
    {
        // Logs and returns null when the name is not in the dictionary.
        if (!m_infoDictionnary.ContainsKey(patternName))
        {
            Debug.LogError("Pattern not found: " + patternName);
            return null;
        }
        return m_infoDictionnary[patternName];
    }

	public Wave CreateWaveDirect(WaveInformation waveInformation, Transform spawnCenter, LevelType levelType, float timer)
    {
		RefreshGravePoint();
		
		Wave nextWave = new Wave();
        nextWave.SetLevelType(levelType, timer);
        if (levelType != LevelType.Pentacle)
        {
            //Compute spawn center
            float heightmodifier = 0;
            foreach (var patternName in waveInformation.PatternNames)
            {
                if (!m_infoDictionnary.ContainsKey(patternName))
                {
                    Debug.LogError("Pattern not found: " + patternName);
                    continue;
                }
                Pattern localPattern = m_infoDictionnary[patternName];
                // DirectCreateFromInfo yields enemies at once, so the recentring below moves
                // enemies rather than spawners, with the same stacking arithmetic.
                RuntimePattern runtime = localPattern.DirectCreateFromInfo();

                //Recentre
                float max = 0;
                float min = 0;
                foreach (var enemy in runtime.enemies)
                {
                    max = Mathf.Max(enemy.transform.position.y, max);
                    min = Mathf.Min(enemy.transform.position.y, min);


                    if (!enemy.FixInWorld)
                    {
                        enemy.transform.position += spawnCenter.transform.position - Vector3.down * heightmodifier;
                    }
                }

                if (nextWave.AllPatterns.Count > 0)
                {
                    foreach (var enemy in runtime.enemies)
                    {
                        if (!enemy.FixInWorld)
                        {
                            enemy.transform.position += Vector3.down * min;
                        }
                    }
                }
                else
                {
                    min = 0;
                }

                heightmodifier += waveInformation.PatternSpacing + max - min;
                nextWave.AllPatterns.Add(runtime);
            }
        }
        else
        {
            foreach (var patternName in waveInformation.PatternNames)
            {
                if(!m_infoDictionnary.ContainsKey(patternName))
                {
                    Debug.LogError("Pattern not found: "+patternName);
                    continue;
                }
                Pattern localPattern = m_infoDictionnary[patternName];
                nextWave.AddPentaclePattern(localPattern, spawnCenter.transform.position);
            }
        }

        return nextWave;
    }

    public void Update()
    {
        // Works as an inspector button: ticking SortPatterns sorts the list once and clears the
        // flag.
        if (Application.isEditor && SortPatterns)
        {
            Debug.Log("Sorting Pattern");
            SortPatterns = false;
            Patterns.Sort();
            Debug.Log("Pattern Sorted");
        }
    }
}
