/*
 * Serializable records describing asset bundles: base metadata, an extended form that adds asset
 * paths and a Selected flag, and wrapper classes that each hold a list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


namespace Quadanor.Core.BundleBuilder
{
    [Serializable]
    public class AssetBundleDescription
    {

        public string BundleID;
        public string BundleName;
        public string CompanyName;
        public string ProjectName;
        public string ProjectVersion;
        public string Platform;
        public string GraphicsQuality;
        public int BundleVersion;

        /// <summary>
        /// Builds a lowercase ID from five fields. For example, company Studio, project Game,
        /// platform Android, quality High and bundle Main give com.studio.game.android.high.main.
        /// BundleVersion is not part of the ID.
        /// </summary>
        public void SetBundleID()
        {
            BundleID = string.Format("com.{0}.{1}.{2}.{3}.{4}", CompanyName, ProjectName, Platform, GraphicsQuality, BundleName).ToLower();
        }
    }

    [Serializable]
    public class AssetBundleDescriptionExtended : AssetBundleDescription
    {

        public string AssetAbsolutePath;
        public string AssetDatabasePath;

        public bool Selected;
    }
    [Serializable]
    public class AssetBundleDescriptionWrapper
    {
        public List<AssetBundleDescription> AssetBundleDescriptions;
    }

    [Serializable]
    public class AssetBundleDescriptionExtendedWrapper
    {
        public List<AssetBundleDescriptionExtended> AssetBundleDescriptions;
    }

    

}
