/*
 * Serializable wrapper that holds a list of DEvent objects together.
 */
namespace GarneLix.Data
{
    [System.Serializable]
    public class DEventCopy
    {
        public System.Collections.Generic.List<DEvent> list;
    }
}
