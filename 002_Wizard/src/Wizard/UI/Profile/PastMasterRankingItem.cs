/*
 * One row of the past master ranking list. Plain setters write each label's text, and
 * SetCalculated chooses between the point and rank labels with their headings or the aggregating
 * label alone. PastMasterRanking writes the heading texts once on the template and the season
 * texts on each clone.
 */
using UnityEngine;

namespace Wizard.UI.Profile
{
    public class PastMasterRankingItem : MonoBehaviour
    {
        [SerializeField] UILabel _label_seasonName              = null;
        [SerializeField] UILabel _label_seasonTerm              = null;
        [SerializeField] UILabel _label_headline_masterPoint    = null;
        [SerializeField] UILabel _label_masterPoint             = null;
        [SerializeField] UILabel _label_headline_masterRanking  = null;
        [SerializeField] UILabel _label_masterRanking           = null;
        [SerializeField] UILabel _label_duringAggregate         = null;

        public void SetSeasonNameLabel(string text)
        {
            _label_seasonName.text = text;
        }

        public void SetSeasonTermLabel(string text)
        {
            _label_seasonTerm.text = text;
        }

        public void SetHeadlineMasterPointLabel(string text)
        {
            _label_headline_masterPoint.text = text;
        }

        public void SetMasterPointLabel(string text)
        {
            _label_masterPoint.text = text;
        }

        public void SetHeadlineMasterRankingLabel(string text)
        {
            _label_headline_masterRanking.text = text;
        }

        public void SetMasterRankingLabel(string text)
        {
            _label_masterRanking.text = text;
        }

        public void SetDuringAggregateLabel(string text)
        {
            _label_duringAggregate.text = text;
        }

        public void SetCalculated(bool isCalculated)
        {
            // Exactly one group is visible at a time. True shows the four point and rank labels;
            // false shows only the aggregating label.
            _label_headline_masterPoint.gameObject.SetActive(isCalculated);
            _label_masterPoint.gameObject.SetActive(isCalculated);
            _label_headline_masterRanking.gameObject.SetActive(isCalculated);
            _label_masterRanking.gameObject.SetActive(isCalculated);
            _label_duringAggregate.gameObject.SetActive(!isCalculated);
        }
    }
}
