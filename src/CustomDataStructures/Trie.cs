/*
 * Prefix tree for weighted word completion. Insert reuses or creates one node per character and
 * puts a TrieWord at the last one. FindAllWords and GetBestMatch reach a prefix's last node
 * through GetLastCharNodeOfWord and then search depth-first beneath it. GetBestMatches ranks
 * FindAllWords' result by weight.
 */
using System.Collections.Generic;
using System.Text;
using Debug = Dbg;

namespace CustomDataStructures
{
  /// <summary>
  /// Plain node keyed by next character; a node ends a stored word only when it is a TrieWord.
  /// </summary>
  public class TrieNode
  {
    public Dictionary<char, TrieNode> nextNodes;

    public TrieNode()
    {
      nextNodes = new Dictionary<char, TrieNode>();
    }

    public bool Contains(char c)
    {
      return nextNodes.ContainsKey(c);
    }

    public TrieNode GetChild(char c)
    {
      TrieNode child;
      if (nextNodes.TryGetValue(c, out child)) return child;

      return null;
    }
  }

  /// <summary>
  /// Node ending a stored word; it can still have children when a longer word shares its prefix.
  /// </summary>
  public class TrieWord : TrieNode, System.IComparable<TrieWord>
  {
    private string _word;
    private float _weight;
    private bool _chatOnly;

    public TrieWord(string word, float weight, bool chatOnly)
    {
      _word = word;
      _weight = weight;
      _chatOnly = chatOnly;
    }

    public string Word { get { return _word; } }
    public float Weight { get { return _weight; } }
    public bool ChatOnly { get { return _chatOnly; } }
    /// <summary>
    /// Ascending by weight; GetBestMatches sorts with this and then reverses.
    /// </summary>
    public int CompareTo(TrieWord otherWord)
    {
      return Weight.CompareTo(otherWord.Weight);
    }
  }

  public class Trie
  {
    public TrieNode root = new TrieNode();

    public Trie()
    {
    }

    /// <summary>
    /// Only missing nodes are created, so a word whose last node already exists is not recorded.
    /// Inserting "car" after "cart" leaves 'r' a plain node, and a repeated word keeps its first
    /// weight and chatOnly.
    /// </summary>
    public void Insert(string word, int weight, bool chatOnly)
    {
      if (string.IsNullOrEmpty(word)) return;

      TrieNode node = root;
      TrieNode nextNode = null;
      char c;

      for (int i = 0, size = word.Length; i < size; ++i)
      {
        c = word[i];
        nextNode = node.GetChild(c);
        if (nextNode == null)
        {
          if (i < word.Length - 1)
          {
            nextNode = Insert(c, node);
          }
          else
          {
            nextNode = EndWord(c, word, node, weight, chatOnly);
          }
        }
        node = nextNode;
      }
    }

    private TrieNode Insert(char c, TrieNode node)
    {    
      if ( node.Contains(c)) 
      {
        return null;
      }

      TrieNode newNode = new TrieNode();
      node.nextNodes.Add(c, newNode );
      return newNode;
    }

    private TrieWord EndWord(char c, string word, TrieNode node, int weight, bool chatOnly)
    {
      if (node.Contains(c))
      {
        return null;
      }
      
      TrieWord newNode = new TrieWord(word, weight, chatOnly);
      node.nextNodes.Add(c, newNode);
      return newNode;
    }

    /// <summary>
    /// Consumes one character per level and succeeds only if the last character's node is a
    /// TrieWord. Returns null for an empty word, a missing path or a plain end node.
    /// </summary>
    public TrieWord FindWord(string word, TrieNode node)
    {
      if (string.IsNullOrEmpty(word))
      {
        return null;
      }

      char c = word[0];
      TrieNode child = node.GetChild(c);

      if (child != null )
      {
        var trieWord = child as TrieWord;

        if (trieWord != null && word.Length == 1)
        {
          return trieWord;
        }

        return FindWord(word.Substring(1), child);
      }

      return null;
    }

    /// <summary>
    /// Collects words strictly below the prefix, never the prefix itself: with "car" and "cart"
    /// stored, "car" yields only "cart". Returns null for an empty prefix and an empty list when
    /// the prefix is absent.
    /// </summary>
    public List<TrieWord> FindAllWords(string word, TrieNode root)
    {

      if (string.IsNullOrEmpty(word))
      {
        return null;
      }

      List<TrieWord> words = new List<TrieWord>();

      TrieNode lastCharNode = GetLastCharNodeOfWord(word, root);
      if (lastCharNode != null)
      {
        foreach (var nextNode in lastCharNode.nextNodes)
        {
          words = FindAllWords(nextNode.Key, lastCharNode, words);
        }
      }
      return words;
    }

    /// <summary>
    /// Records the child if it is a TrieWord and descends either way, so nested words are all
    /// collected.
    /// </summary>
    private List<TrieWord> FindAllWords(char c, TrieNode node, List<TrieWord> allWords)
    {
      TrieNode child = node.GetChild(c);

      if (child != null)
      {
        var trieWord = child as TrieWord;

        if (trieWord != null)
        {
          allWords.Add(trieWord);

          if (trieWord.nextNodes.Count > 0)
          {
            foreach (var nextNode in child.nextNodes)
            {
              allWords = FindAllWords(nextNode.Key, child, allWords);
            }
          }
        }
        else
        {
          foreach (var nextNode in child.nextNodes)
          {
            allWords = FindAllWords(nextNode.Key, child, allWords);
          }
        }
      }

      return allWords;
    }

    /// <summary>
    /// Seeded with a weight -1 placeholder, so an absent prefix returns that empty-word placeholder
    /// rather than null. Only strictly heavier words replace it, so the first of equal weights
    /// wins.
    /// </summary>
    public TrieWord GetBestMatch(string word, TrieNode root)
    {
      if (string.IsNullOrEmpty(word))
      {
        return null;
      }

      TrieWord bestWord = new TrieWord(string.Empty, -1, false);

      TrieNode lastCharNode = GetLastCharNodeOfWord(word, root);
      if (lastCharNode != null)
      {
        foreach (var nextNode in lastCharNode.nextNodes)
        {
          bestWord = GetBestMatch(nextNode.Key, lastCharNode, bestWord);
        }
      }
      return bestWord;
    }

    private TrieWord GetBestMatch(char c, TrieNode node, TrieWord bestWord)
    {
      if (c == '\0') return null;
      TrieNode child = node.GetChild(c);

      if (child != null)
      {
        var trieWord = child as TrieWord;

        if (trieWord != null && trieWord.Weight > bestWord.Weight)
        {
          bestWord = trieWord;
        }

        foreach (var nextNode in child.nextNodes)
        {
          bestWord = GetBestMatch(nextNode.Key, child, bestWord);
        }
      }

      return bestWord;
    }

    /// <summary>
    /// Fills numMatches placeholders, then each slot keeps the heaviest found word not already
    /// chosen. With weights 5, 3 and 8 and two slots, slot 0 ends at 8 and slot 1 skips 8 and takes
    /// 5. Leftover placeholders are dropped, and the list is sorted and reversed to put the
    /// heaviest first.
    /// </summary>
    public List<TrieWord> GetBestMatches(string word, TrieNode root, int numMatches)
    {
      if (string.IsNullOrEmpty(word))
      {
        return null;
      }

      List<TrieWord> matches = new List<TrieWord>();

      for (int i = 0; i < numMatches; ++i)
      {
        matches.Add(new TrieWord(string.Empty, -1, false));
      }

      //For this implementation, Weight of the Word is its priority

      List<TrieWord> foundWords = FindAllWords(word, root);

      for (int n = 0; n < matches.Count; ++n)
      {
        for (int i = 0; i < foundWords.Count; ++i)
        {
          if (foundWords[i].Weight > matches[n].Weight && !matches.Contains(foundWords[i]))
          {
            matches[n] = foundWords[i];
          }
        }
      }

      // Runs backwards so RemoveAt does not shift entries still to be checked.
      for (int i = matches.Count - 1; i >= 0; --i)
      {
        if (matches[i].Word == string.Empty && matches[i].Weight == -1)
        {
          matches.RemoveAt(i);
        }
      }

      matches.Sort();
      matches.Reverse();
      return matches;
    }

    /// <summary>
    /// Returns null as soon as a character of the prefix is missing.
    /// </summary>
    private TrieNode GetLastCharNodeOfWord(string word, TrieNode node)
    {
      if (string.IsNullOrEmpty(word))
      {
        return null;
      }

      TrieNode child = node.GetChild(word[0]);

      if (child != null)
      {
        if (word.Length > 1)
        {
          child = GetLastCharNodeOfWord(word.Substring(1), child);
        }
        else if (word.Length == 1)
        {
          return child;
        }
      }

      return child;
    }

    static string isWordNodeDebug(TrieNode node)
    {
      var trieWord = node as TrieWord;

      if (trieWord != null)
      {
        return " -> \"" + trieWord.Word + "\" w:" + trieWord.Weight + " - co:" + trieWord.ChatOnly;
      }

      return string.Empty;
    }

    /// <summary>
    /// One line per edge, indented one space per depth, with word, weight and chatOnly added for
    /// TrieWord nodes.
    /// </summary>
    public static void PrintTrie(TrieNode node, ref StringBuilder output, int depth = 0)
    {
      string currentDepth = new string(' ', depth);

      foreach (KeyValuePair<char, TrieNode> keyNodes in node.nextNodes)
      {
        output.AppendLine(currentDepth + keyNodes.Key + isWordNodeDebug(keyNodes.Value));

        if (keyNodes.Value.nextNodes.Count > 0)
        {
          PrintTrie(keyNodes.Value, ref output, depth + 1);
        }
      }
    }

    public static void PrintWordList(List<TrieWord> words, string name)
    {
      Dbg.Log("----- List "+name+" -----");
      foreach (TrieWord trieword in words)
      {
        Dbg.Log(trieword.Word + " - w:" + trieword.Weight + " co:" + trieword.ChatOnly);
      }
      Dbg.Log("-----------------------");
    }
  }
}
