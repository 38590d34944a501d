/*
 * Builds a floating island on Awake by hanging a column of blocks under each listed ground block.
 * Columns get shorter with distance from the centre, and some get a bobbing block far beneath
 * them. After a 5-second delay, Update keeps spawning falling, spinning blocks over random ground
 * positions every 0.7 to 1 seconds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class IslandGenerationScript : MonoBehaviour
{
    [SerializeField]  private GameObject m_BlockPrefab;
    [SerializeField]  private List<Transform> m_GroundBlocks;
    [SerializeField]  private int m_LevelLenght = 7;
    [SerializeField] private int m_MaxStepHeight = 3;
    [SerializeField] private int m_MinStepHeight = 1;
    private int m_CenterHeight;

    private float m_DelayToSpawn = 5f;

    private void Awake()
    {
        m_CenterHeight = m_LevelLenght / 2 + 1 + UnityEngine.Random.Range(m_MinStepHeight, m_MaxStepHeight + 1);
        PyramidGenerateIsland();
    }

    private void PyramidGenerateIsland()
    {
        foreach (var item in m_GroundBlocks)
        {
            // Distance is twice the larger of |x| and |z|, truncated. For example, local (1.5, 0,
            // -0.5) gives 3, so outer columns are shorter and the island tapers like a pyramid.
            GenerateColumn((int)Mathf.Max(Mathf.Abs(item.localPosition.x) * 2, Mathf.Abs(item.localPosition.z) * 2),item);
        }
    }

    private void GenerateColumn(int _distanceFromCenter, Transform _container)
    {
        float _startHeight = 1.05f;
        Transform _lastBlock = null;
        // Range(-1, 2) yields -1, 0 or 1, e.g. length 7 and distance 3 give 3 to 5 blocks; at least
        // one block is always placed.
        int _columnHeight = m_LevelLenght + UnityEngine.Random.Range(-1, 2) - _distanceFromCenter;
        _columnHeight = _columnHeight <= 0 ? 1 : _columnHeight;
        for (int i = 0; i < _columnHeight; i++)
        {
            GameObject _block = Instantiate(m_BlockPrefab, _container);
            // Blocks stack downward from the container in 1.05-unit steps, so the last one created
            // is the lowest.
            _block.transform.localPosition = new Vector3(0, -_startHeight ,0);
            _lastBlock = _block.transform;
            _startHeight += 1.05f;
        }
        int _levitationRoll = UnityEngine.Random.Range(0,100);
        // Rolls 75 to 99 out of 0 to 99, a 25% chance per column.
        if(_levitationRoll >= 75)
        {
            GenerateLevitationBlock(_lastBlock);
        }
    }
    private void GenerateLevitationBlock(Transform _parent)
    {
        // Parented to the column's lowest block. IslandLevitationScript then moves it 5 to 7 units
        // further down.
        GameObject _block = Instantiate(m_BlockPrefab, _parent);
        _block.AddComponent<IslandLevitationScript>();
    }
    private void Update()
    {
        m_DelayToSpawn -= Time.deltaTime;
        if (m_DelayToSpawn <= 0)
        {
            GenerateFallingBlock();
            // Only the first spawn waits the initial 5 seconds.
            m_DelayToSpawn = UnityEngine.Random.Range(0.7f, 1f);
        }
    }
    private void GenerateFallingBlock()
    {
        // The integer Range excludes its upper bound, so any index is valid. An empty list would
        // make the indexing throw.
        Vector3 _position = m_GroundBlocks[UnityEngine.Random.Range(0, m_GroundBlocks.Count)].transform.position;
        GameObject _block = Instantiate(m_BlockPrefab, _position, Quaternion.identity);
        _block.AddComponent<IslandBlockScript>();
    }
}
