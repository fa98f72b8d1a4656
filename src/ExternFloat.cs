/*
 * A serializable float that converts implicitly to either its fixed value or the value stored
 * under a key in an ExternFloatData table.
 */
using UnityEngine;


[System.Serializable]
public class ExternFloat
{
    [SerializeField]
    private bool m_extern = false;
    [SerializeField]
    public bool m_fixedValueSet = false;
    [SerializeField]
    public float m_fixedValue = 0;
    [SerializeField]
    private ExternFloatData m_externData;
    [SerializeField]
    private string m_externDataKey;

    /// <summary>
    /// This replaces only the table and leaves the extern flag unchanged, so a fixed-mode instance
    /// keeps returning m_fixedValue.
    /// </summary>
    public void setExternData(ExternFloatData efd) {
        m_externData = efd;
    }

    public void setFixedValue(float value) {
        m_fixedValue = value;
    }

    public bool isExtern() {
        return m_extern;
    }

    public float getFixedValue() {
        return m_fixedValue;
    }

    public static implicit operator float(ExternFloat a_source) {
        // In extern mode a missing table, an empty key or an absent key all give 0, never the
        // fixed value.
        if (a_source.m_extern) {
            float retour = 0;
            if (a_source.m_externData != null
                && !string.IsNullOrEmpty(a_source.m_externDataKey)
                && (a_source.m_externData.Get(a_source.m_externDataKey, out retour))) {

                return retour;
            }

            return 0;
        } else {
            return a_source.m_fixedValue;
        }
    }

}
