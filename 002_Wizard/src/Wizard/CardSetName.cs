/*
 * Keeps card set names, each with an ID plus a long and a short name, in a list that
 * CardSetNameMgr can sort and search by ID.
 */
using System;
using System.Collections.Generic;

namespace Wizard
{
    public class CardSetName
    {
        public CardSetName(string id, string longName, string shortName)
        {
            this.ID = id;
            this.LongName = longName;
            this.ShortName = shortName;
        }

        public string ID    { get; private set; }
        public string LongName  { get; private set; }
        public string ShortName { get; private set; }
    }

    public class CardSetNameMgr
    {
        private List<CardSetName> _list = new List<CardSetName>();

        public CardSetNameMgr()
        {
        }

        public void Add(CardSetName cardSetName)
        {
            _list.Add( cardSetName );
        }

        public void SortById()
        {
            _list.Sort
            (
                delegate( CardSetName a, CardSetName b )
                {
                    // IDs are compared as strings, not numbers, so "10" sorts before "9".
                    return a.ID.CompareTo( b.ID );
                }
            );
        }

        public List<CardSetName> GetList()
        {
            // Returns the internal list, so later adds or sorts change what callers hold.
            return _list;
        }

        public CardSetName Get(string id)
        {
            // Linear search by exact ID match; returns the first match, or null when no set has
            // that ID.
            CardSetName res = _list.Find
            (
                delegate( CardSetName x )
                {
                    return x.ID == id;
                }
            );

            return res;
        }
    }
}
