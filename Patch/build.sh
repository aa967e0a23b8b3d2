#!/usr/bin/env bash
# Writes Patch/AssetBundleInfo.xml and the stand-in bundle files (lists of asset paths) from what exists.
# Run it after adding a table or a prefab builder (raise a bundle's Ver so that existing data folders fetch it anew).
cd "$(dirname "$0")/.."
sounds="EpisodeOpen EventGameResultFail EventTimeInit GameStartTurn LobbyGetObjectSnd MagmaAdd MakeHoverBomb MakeWagon MissionCheck RePosition UIErrorSnd UIItemBuy UIPopOpen UIPostGet WagonConnect"
{ (cd Assets && find "06. Xml" -type f -name '*.xml' | LC_ALL=C sort) > ${TMPDIR:-/tmp}/genpatch-table.lst
  grep -rhoE '\[PrefabBuilder\("05\. Prefabs/[^"]+"\)\]' src stubs 2>/dev/null | sed -E 's/.*\("([^"]+)"\).*/\1.prefab/' | LC_ALL=C sort -u > ${TMPDIR:-/tmp}/genpatch-prefab.lst
  for s in $sounds; do echo "04. Sound/$s.wav"; done > ${TMPDIR:-/tmp}/genpatch-sound.lst; }
out=Patch/AssetBundleInfo.xml
{
echo '<?xml version="1.0" encoding="utf-8"?>'
echo '<!-- The asset bundles the patch step loads (ResourceLoader.LoadAssetBundleInfo): each bundle file is'
echo '     Patch/NAME_Android.unity3d (a list of asset paths, see stubs/UnityEngine/AssetBundle.cs); each asset is'
echo '     found by its Path without extension, lower-cased, and loaded as "Assets/" + Path. -->'
echo '<AssetBundleInfo>'
echo '	<AssetBundleInfos>'
n=10091; for b in table prefab sound; do echo "		<AssetBundle><Name>$b</Name><Path>$b</Path><Ver>1</Ver><BuildType>0</BuildType><Text>$n</Text></AssetBundle>"; n=$((n+1)); done
echo '	</AssetBundleInfos>'
echo '	<AssetInfos>'
for b in table prefab sound; do
  while IFS= read -r p; do [ -n "$p" ] && echo "		<Asset><AssetBundleName>$b</AssetBundleName><Path>$p</Path><Ver>1</Ver><Md5>0</Md5></Asset>"; done < ${TMPDIR:-/tmp}/genpatch-$b.lst
done
echo '	</AssetInfos>'
echo '</AssetBundleInfo>'
} > $out
for b in table prefab sound; do
  { echo "# stand-in asset bundle \"$b\": the asset paths it holds (stubs/UnityEngine/AssetBundle.cs)"; sed 's#^#Assets/#' ${TMPDIR:-/tmp}/genpatch-$b.lst; } > Patch/${b}_Android.unity3d
done
wc -l Patch/*
