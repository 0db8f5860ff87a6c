/*
 * Holds one segment's configuration as a serializable record whose public fields Unity's
 * serializer can read and write.
 */
using System;
using UnityEngine;

namespace Unity.LiveTune {
[Serializable]
public class SegmentConfig
{
    public String segment_id;
    public bool is_baseline;
    public String settingsJson;
    public String qs_settingsJson;
    public String config_hash;
    public String segment_name;

    /// <summary>
    /// qs_settingsJson is optional and defaults to null; every argument is stored as given, with no
    /// checks.
    /// </summary>
    public SegmentConfig(String segment_id, bool is_baseline, String settingsJson, String config_hash, String segment_name, String qs_settingsJson=null) {
        this.segment_id = segment_id;
        this.is_baseline = is_baseline;
        this.settingsJson = settingsJson;
        this.qs_settingsJson = qs_settingsJson;
        this.config_hash = config_hash;
        this.segment_name = segment_name;
    }
}}
