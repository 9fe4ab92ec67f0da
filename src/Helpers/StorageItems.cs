/*
 * Keeps a fixed number of item states both in memory and in PlayerPrefs, one int per item under
 * the key prefix+id. The prefix is the inherited key plus "_" ("item_" by default), and ids start
 * at 1, so index = id - 1. A state of 0 means off, 1 means active and THIRD_STATE (2) is the extra
 * state. Both constructors size the array and call initItems, which loads or seeds every key.
 * After that, each setter writes PlayerPrefs and the array together, and a selected index is kept
 * alongside the items.
 */
using UnityEngine;
using System;

namespace Helpers
{
    public class StorageItems : Storage
    {
        private static string DEFAULT_KEY = "item";
        public static readonly int THIRD_STATE = 2;
        int[] items;
        string prefix;
        int length;
        int indexSelected;
        static int DEFAULT_INDEX_SELECTED = 0;
        static int INIT_VALUE = 0;
        public StorageItems(string key, int length) : base(key)
        {
            this.length = length;
            items = new int[length];
            initItems();
        }

        public StorageItems(int length) : base(DEFAULT_KEY)
        {
            this.length = length;
            items = new int[length];
            initItems();
        }

        /// <summary>
        /// Loads each item state from PlayerPrefs or seeds a missing one, giving id 1 the value 1
        /// and every other id 0, and writes the seed back. For example, with key "coins", length 3
        /// and nothing saved, this stores coins_1=1, coins_2=0, coins_3=0, and the selection under
        /// "coins_" is 0.
        /// </summary>
        private void initItems()
        {
            string item_key = string.Empty;
            int is_active;
            string index_selected_key = string.Empty;
            prefix = key + "_";
            for (int i = 0; i < length; i++)
            {
                item_key = prefix + (i + 1);
                if (PlayerPrefs.HasKey(item_key))
                {
                    items[i] = PlayerPrefs.GetInt(item_key);
                }
                else
                {
                    is_active = (i == DEFAULT_INDEX_SELECTED) ? 1 : INIT_VALUE;
                    items[i] = is_active;
                    PlayerPrefs.SetInt(item_key, is_active);
                }
            }

            // The selected index is stored under the bare prefix, a key no item uses because every
            // item key ends in a number.
            index_selected_key = prefix;

            if (PlayerPrefs.HasKey(index_selected_key))
            {
                indexSelected = PlayerPrefs.GetInt(index_selected_key);
            }
            else
            {
                PlayerPrefs.SetInt(index_selected_key, DEFAULT_INDEX_SELECTED);
                indexSelected = DEFAULT_INDEX_SELECTED;
            }
        }

        /// <summary>
        /// Takes a 1-based id. An id above length only logs an error; otherwise both the key and
        /// array entry id-1 are updated.
        /// </summary>
        public void activeItemId(bool is_active, int id)
        {
            string item_key = prefix + id;
            int is_active_value = is_active ? 1 : 0;
            if (id > length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(item_key, is_active_value);
            items[id - 1] = is_active_value;
        }

        public void activeItemIndex(bool is_active, int index)
        {
            string item_key = prefix + (index + 1);
            int is_active_value = is_active ? 1 : 0;
            if (index >= length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(item_key, is_active_value);
            items[index] = is_active_value;
        }

        /// <summary>
        /// The name must be a full item key such as "coins_2", which maps to index 1. The value is
        /// saved under that name, which is the same key initItems uses for that item.
        /// </summary>
        public void activeItemName(bool is_active, string name)
        {
            int index = getIndexWithName(name);
            int is_active_value = is_active ? 1 : 0;
            
            if (index >= length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(name, is_active_value);
            items[index] = is_active_value;
        }

        /// <summary>
        /// Works like activeItemId but stores THIRD_STATE (2), which getItem still reports as true
        /// because it is non-zero.
        /// </summary>
        public void setThirdStateItemId(int id)
        {
            string item_key = prefix + id;
            if (id > length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(item_key, THIRD_STATE);
            items[id - 1] = THIRD_STATE;
        }

        public void setThirdStateItemIndex(int index)
        {
            string item_key = prefix + (index + 1);
            if (index >= length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(item_key, THIRD_STATE);
            items[index] = THIRD_STATE;
        }

        public void setThirdStateItemName(string name)
        {
            int index = getIndexWithName(name);

            if (index >= length)
            {
                Debug.LogError("Index out of array");
                return;
            }

            PlayerPrefs.SetInt(name, THIRD_STATE);
            items[index] = THIRD_STATE;
        }

        /// <summary>
        /// Picks a random id. If its stored state is non-zero, it searches the ids after it, then
        /// ids from 1, for one that is 0 or has no key. The chosen id is selected, saved as 1 and set
        /// in items.
        /// </summary>
        public bool activeItemRandom()
        {
            // Range with int arguments excludes the upper bound, so this yields an id from 1 to
            // length.
            int random = UnityEngine.Random.Range(1, length + 1);
            string item_key = prefix + random;

            bool isActive = false;

            if (PlayerPrefs.HasKey(item_key))
            {
                if (PlayerPrefs.GetInt(item_key) == 0)
                {
                    isActive = true;
                }
                else
                {
                    for (int i = random + 1; i <= length; i++)
                    {
                        random = i;
                        item_key = prefix + random;
                        if (PlayerPrefs.HasKey(item_key))
                        {
                            if (PlayerPrefs.GetInt(item_key) == 0)
                            {
                                isActive = true;
                                break;
                            }
                        }
                        else
                        {
                            isActive = true;
                            break;
                        }
                    }

                    if (!isActive)
                    {
                        // The wrap-around pass checks ids 1 to length-1. If it also finds nothing,
                        // random is left at the last id tried.
                        for (int i = 1; i < length; i++)
                        {
                            random = i;
                            item_key = prefix + random;
                            if (PlayerPrefs.HasKey(item_key))
                            {
                                if (PlayerPrefs.GetInt(item_key) == 0)
                                {
                                    isActive = true;
                                    break;
                                }
                            }
                            else
                            {
                                isActive = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                isActive = true;
            }

            item_key = prefix + random;
            // The id reached is selected even when isActive is false, but it is written as 1 only
            // when accepted. For example, with length 4, if id 3 is drawn with state 1 and id 4
            // holds 0, id 4 is saved as 1, index 3 becomes selected and true is returned.
            setIndexSelected(random - 1);
            if (isActive)
            {
                PlayerPrefs.SetInt(item_key, 1);
                items[random - 1] = 1;
            }
            return isActive;
        }

        /// <summary>
        /// Returns the live array, so writes to it change the in-memory states without touching
        /// PlayerPrefs.
        /// </summary>
        public int[] getItems()
        {
            return items;
        }

        /// <summary>
        /// Takes a 0-based index, and any non-zero state, including THIRD_STATE, counts as true.
        /// </summary>
        public bool getItem(int index)
        {
            return items[index] == 0 ? false : true;
        }

        public bool getItem(string name)
        {
            return items[getIndexWithName(name)] == 0 ? false : true;
        }

        public int getStateItemIndex(int index)
        {
            return items[index];
        }

        public int getStateItemName(string name)
        {
            return items[getIndexWithName(name)];
        }

        /// <summary>
        /// There is no range check; the value is kept in memory and saved under the prefix key.
        /// </summary>
        public void setIndexSelected(int i)
        {
            indexSelected = i;
            PlayerPrefs.SetInt(prefix, indexSelected);
        }
        public void setIdSelected(int id)
        {
            indexSelected = id - 1;
            PlayerPrefs.SetInt(prefix, indexSelected);
        }

        public int getIndexSelected()
        {
            return indexSelected;
        }

        public int getIdSelected()
        {
            return indexSelected + 1;
        }

        /// <summary>
        /// Returns the full key of the selected item, which is the form getIndexWithName and the
        /// name-based methods accept.
        /// </summary>
        public string getIdStringSelected()
        {
            return prefix + (indexSelected + 1);
        }

        /// <summary>
        /// Searches ids 1 to length in order, comparing prefix+id with name. It returns the 0-based
        /// index of the match, or logs and returns -1 when nothing matches.
        /// </summary>
        private int getIndexWithName(string name)
        {
            string item_key = string.Empty;
            int item_id = 0;
            for (int i = 1; i <= length; i++)
            {

                item_key = prefix + i;
                if (item_key == name)
                {
                    item_id = i;
                    break;
                }
            }
            item_id--;
            if (item_id == -1)
            {
                Debug.Log("Storage is access with error name: " + name);
            }

            return item_id;
        }
    }
}
