/*
 * Loads FAQ topics, each holding questions with answer lists, and indexes them by topic name and
 * by question text. GetTopic and GetAnswerQuestion read those indexes through a GetValue helper,
 * and GetCollection returns the array as it was passed.
 */
namespace Pirates.Records
{
	using System;
	using System.Collections.Generic;
	
	public class FaqAnswerRecord
	{
	    public string type;
	    public string key;
	}

	public class FaqQuestionsRecord
	{
	    public string question;
	    public FaqAnswerRecord[] answer;
	}

	public class FaqRecordMap : IDisposable
	{
	    private FaqTopicRecord[] _collection;
	    private readonly Dictionary<string, FaqAnswerRecord[]> _answerCollectionMap = new Dictionary<string, FaqAnswerRecord[]>();
	    private readonly Dictionary<string, FaqTopicRecord> _topicCollectionMap = new Dictionary<string, FaqTopicRecord>();

	    /// <summary>
	    /// The indexes are not cleared here, so repeated calls add to earlier entries; only Dispose
	    /// clears them.
	    /// </summary>
	    public void Parse(FaqTopicRecord[] data)
	    {
	        _collection = data;
	        
	        foreach (var record in data)
	        {
	            // Topics that are null or lack a name or question data are skipped, but the array
	            // itself must be non-null.
	            if(record == null || record.data == null || record.name == null) continue;
	            
	            // The first topic seen for a name is kept and later duplicates are ignored.
	            if (!_topicCollectionMap.ContainsKey(record.name))
	                _topicCollectionMap.Add(record.name, record);
	            
	            foreach (var questionsRecord in record.data)
	            {
	                // Only the topic is null-checked, so each question record and its question
	                // text must be non-null; the first answer list for a question wins.
	                if(!_answerCollectionMap.ContainsKey(questionsRecord.question))
	                    _answerCollectionMap.Add(questionsRecord.question, questionsRecord.answer);
	            }
	        }
	    }

	    public FaqAnswerRecord[] GetAnswerQuestion(string id)
	    {
	        return _answerCollectionMap.GetValue(id);
	    }

	    public FaqTopicRecord GetTopic(string id)
	    {
	        return _topicCollectionMap.GetValue(id);
	    }

	    public FaqTopicRecord[] GetCollection()
	    {
	        return _collection;
	    }

	    public void Dispose()
	    {
	        _collection = null;
	        _answerCollectionMap.Clear();
	        _topicCollectionMap.Clear();
	    }
	}

	public class FaqTopicRecord
	{
	    public string name;
	    public FaqQuestionsRecord[] data;
	}
}
