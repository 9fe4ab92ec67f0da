/*
 * Checks the JSON resource reader, the per-language string and sound tables, the
 * PlayerPrefs-backed item store and the ads client factory. Each test inherits World, so
 * PlayerPrefs starts empty, and the StorageItems tests rely on that to see the defaults a new save
 * writes. Item state is read both through StorageItems and through its keys: the prefix, an
 * underscore and a one-based id, with the bare prefix key holding the selected index.
 */
using GoogleMobileAds.Android.Mediation.UnityAds;
using GoogleMobileAds.Mediation;
using Helpers;
using Model;
using UnityEngine;
using Xunit;

public class HelperTests : World
{
    [Fact]
    public void GameJSON_ReadsNameVersionAndElementsOfAResource()
    {
        GameJSON<MultilanguageStrings.Entry> json = new GameJSON<MultilanguageStrings.Entry>("strings.json");
        Assert.Equal(("strings", "1"), (json.getName(), json.getVersion()));
        Assert.Equal(3, json.getElements().Length);
        Assert.Equal("Play", json.getElement(0).text);
        // A missing resource shows up as a NullReferenceException from the constructor, not as an
        // empty reader.
        Assert.Throws<System.NullReferenceException>(() => new GameJSON<MultilanguageStrings.Entry>("missing.json"));
    }

    [Fact]
    public void MultilanguageTables_KeepOnlyTheCurrentLanguage()
    {
        // With language "es" both tables come out empty, while a null language loads the default
        // strings.
        MultilanguageManager.Init("es");
        MultilanguageStrings.Init();
        MultilanguageSounds.Init();
        Assert.Empty(MultilanguageStrings.strings);
        Assert.Empty(MultilanguageSounds.sounds);
        MultilanguageManager.Init(null);
        MultilanguageStrings.Init();
        Assert.Equal("Exit", MultilanguageStrings.strings["exit"]);
    }

    [Fact]
    public void StorageItems_WritesItsDefaultsOnANewSaveAndKeepsThemAfter()
    {
        StorageItems items = new StorageItems("item", 3);
        // A new save turns on the first item and clears the rest. It also stores selection 0 under
        // the bare prefix key, which the -1 fallback would reveal if the key were absent.
        Assert.Equal(new[] { 1, 0, 0, 0 }, new[] { PlayerPrefs.GetInt("item_1"), PlayerPrefs.GetInt("item_2"), PlayerPrefs.GetInt("item_3"), PlayerPrefs.GetInt("item_", -1) });
        Assert.Equal(new[] { 1, 0, 0 }, items.getItems());
        PlayerPrefs.SetInt("item_3", 1);
        PlayerPrefs.SetInt("item_", 2);
        // Constructing a second time must read the saved values back instead of rewriting the
        // defaults.
        StorageItems again = new StorageItems("item", 3);
        Assert.Equal(new[] { 1, 0, 1 }, again.getItems());
        Assert.Equal(2, again.getIndexSelected());
        Assert.True(new StorageItems(2).getItem("item_1"));
    }

    [Fact]
    public void StorageItems_TakesIdsFromOneIndicesFromZeroAndFullKeysAsNames()
    {
        StorageItems items = new StorageItems("hat", 3);
        items.activeItemId(true, 2);
        Assert.True(items.getItem(1));
        Assert.Equal(1, PlayerPrefs.GetInt("hat_2"));
        items.activeItemIndex(true, 2);
        Assert.True(items.getItem("hat_3"));
        items.activeItemName(false, "hat_2");
        Assert.False(items.getItem(1));
        Assert.Equal(0, PlayerPrefs.GetInt("hat_2"));
        // Id 4 and index 3 lie past the end of a three-item store, and the next assertion expects
        // neither call to change anything.
        items.activeItemId(true, 4);
        items.activeItemIndex(true, 3);
        Assert.Equal(new[] { 1, 0, 1 }, items.getItems());
    }

    [Fact]
    public void StorageItems_ThirdStateCountsAsActive()
    {
        StorageItems items = new StorageItems("hat", 3);
        items.setThirdStateItemIndex(1);
        items.setThirdStateItemId(3);
        Assert.True(items.getItem(1) && items.getItem("hat_3"));
        // getStateItemIndex gives back the raw stored value, while getItem above counts the third
        // state as on.
        Assert.Equal(StorageItems.THIRD_STATE, items.getStateItemIndex(1));
        Assert.Equal(StorageItems.THIRD_STATE, PlayerPrefs.GetInt("hat_3"));
        items.setThirdStateItemName("hat_1");
        Assert.Equal(StorageItems.THIRD_STATE, items.getStateItemName("hat_1"));
    }

    [Fact]
    public void StorageItems_ActiveItemRandomFindsTheFreeItemOrNone()
    {
        for (int free = 1; free <= 40; free++)
        {
            PlayerPrefs.DeleteAll();
            StorageItems items = new StorageItems("hat", 4);
            // Exactly one id is left off, id free % 4 + 1. For example, free = 5 leaves id 2 off,
            // so index 1 is the one expected to be picked. Forty rounds cover each position ten
            // times even though the pick is random.
            for (int id = 1; id <= 4; id++) items.activeItemId(id != free % 4 + 1, id);
            Assert.True(items.activeItemRandom());
            Assert.Equal(free % 4, items.getIndexSelected());
            Assert.True(items.getItem(items.getIndexSelected()));
            Assert.Equal(1, PlayerPrefs.GetInt("hat_" + (free % 4 + 1)));
            // With every item on there is nothing left to pick, so the call reports false.
            Assert.False(items.activeItemRandom());
            Assert.Equal(new[] { 1, 1, 1, 1 }, items.getItems());
        }
    }

    [Fact]
    public void StorageItems_SelectsByIndexOrIdAndSavesTheSelection()
    {
        StorageItems items = new StorageItems("hat", 3);
        items.setIdSelected(3);
        Assert.Equal((2, 3, "hat_3"), (items.getIndexSelected(), items.getIdSelected(), items.getIdStringSelected()));
        items.setIndexSelected(1);
        Assert.Equal(1, new StorageItems("hat", 3).getIndexSelected());
    }

    [Fact]
    public void UnityAdsClientFactory_GivesTheOneClient()
    {
        Assert.Same(UnityAdsClient.Instance, UnityAdsClientFactory.UnityAdsInstance());
    }
}
