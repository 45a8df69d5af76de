using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The world map's areas: the scene lists each area's key (its object's name under MapItem), region
/// and description; the 50000 reply names the open regions, and the others are locked.
/// </summary>
public class NvMapSceneModel : ModelBase
{
    public string[] m_AreaKeys;
    public int[] m_RegionIds;
    public string[] m_Descriptions;

    public string m_sCurrentArea;

    private Dictionary<string, WorldMapDTO> mMapInfo = new Dictionary<string, WorldMapDTO>();

    /// <summary>
    /// The current area is the saved region's when it is open, else the first open one.
    /// </summary>
    public void ParseData(MsgWorldMap msg)
    {
        mMapInfo.Clear();
        int saved = PlayerPrefs.GetInt(NvMapSceneController.msRegionId_key, 0);
        string firstOpen = null;
        m_sCurrentArea = null;
        for (int i = 0; i < m_AreaKeys.Length; i++)
        {
            WorldMapDTO dto = new WorldMapDTO();
            dto.RegionId = m_RegionIds[i];
            dto.Status = (msg.region_ids != null && msg.region_ids.Contains(dto.RegionId)) ? 0 : 1;
            dto.Description = m_Descriptions[i];
            mMapInfo[m_AreaKeys[i]] = dto;
            if (dto.Status == 0)
            {
                if (firstOpen == null)
                    firstOpen = m_AreaKeys[i];
                if (dto.RegionId == saved)
                    m_sCurrentArea = m_AreaKeys[i];
            }
        }
        if (m_sCurrentArea == null)
            m_sCurrentArea = firstOpen;
    }

    public Dictionary<string, WorldMapDTO> GetMapInfo()
    {
        return mMapInfo;
    }

    public WorldMapDTO GetMapInfo(string area)
    {
        WorldMapDTO dto;
        mMapInfo.TryGetValue(area, out dto);
        return dto;
    }

    public WorldMapDTO GetCurrentMapInfo()
    {
        return GetMapInfo(m_sCurrentArea);
    }

    public int GetCurrentRegionId()
    {
        return GetCurrentMapInfo().RegionId;
    }
}
