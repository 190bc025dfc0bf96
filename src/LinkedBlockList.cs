/*
 * Stores a list as a doubly linked chain of fixed-capacity arrays, so an insert or removal shifts
 * elements inside one block only, and a full block splits by linking a new block after it.
 * Indexing walks the chain summing block lengths. A one-entry cache of the last index and its
 * block position lets nearby indexes be found by walking from there. A version counter, bumped
 * before each structural change, invalidates both that cache and any open enumerator. The object
 * overloads of the non-generic list interface cast to T and forward to the generic members.
 */
namespace TextViewer{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	public sealed class LinkedBlockList<T> : IList<T>, IList{
		/// <summary>
		/// A position given as a block plus an offset within it; IsValid holds only when the offset
		/// falls inside the block's used length.
		/// </summary>
		private struct Address{
			internal Block block;
			internal int idx;
			static internal Address Out;
			static Address(){
				Out = new Address(null, -1);
			}
			internal Address(Block b, int i){
				block = b;
				idx = i;
			}
			internal bool IsValid(){
				if(block == null || idx < 0 || block.length <= idx){
					return false;
				}
				else{
					return true;
				}
			}
		}
		/// <summary>
		/// Version counter compared by the index cache and by enumerators.
		/// </summary>
		private int updateNum;
		private int count;
		/// <summary>
		/// Capacity of every block's array; blocks created by a split copy their neighbour's
		/// capacity.
		/// </summary>
		private int Factor = 16;
		/// <summary>
		/// First block of the chain; it always exists, possibly empty.
		/// </summary>
		private Block header;
		/// <summary>
		/// Last block of the chain; callers move it forward whenever a split links a block after
		/// it.
		/// </summary>
		private Block tail;
		/// <summary>
		/// Records the version at creation, so MoveNext throws once the list has changed
		/// structurally. It starts one slot before header's first element (idx -1), so Current
		/// throws until MoveNext is called.
		/// </summary>
		private class Enumerator : IEnumerator<T>{
			private int updateNum;
			private LinkedBlockList<T> list;
			private Address addr;
			internal Enumerator(LinkedBlockList<T> l){
				list = l;
				updateNum = list.updateNum;
				addr = new Address(l.header, -1);
			}
			public T Current{
				get{
					if(addr.block == null || addr.idx == -1){
						throw new InvalidOperationException();
					}
					return addr.block.values[addr.idx];
				}
			}
			public void Dispose(){
				list = null;
				addr.block = null;
			}
			object IEnumerator.Current{
				get{
					if(addr.block == null || addr.idx == -1){
						throw new InvalidOperationException();
					}
					return addr.block.values[addr.idx];
				}
			}
			public bool MoveNext(){
				if(list.updateNum != updateNum){
					throw new InvalidOperationException();
				}
				// Steps within the block while used slots remain, otherwise jumps to slot 0 of the
				// next block; on an empty list header has length 0 and no next, so this returns
				// false at once.
				if(addr.idx < addr.block.length - 1){
					addr.idx++;
					return true;
				}
				else if(addr.block.next != null){
					addr.block = addr.block.next;
					addr.idx = 0;
					return true;
				}
				else{
					return false;
				}
			}
			public void Reset(){
				updateNum = list.updateNum;
				addr = new Address(list.header, -1);
			}
		}
		/// <summary>
		/// One node of the chain: the first length slots of values are in use and the rest are
		/// free.
		/// </summary>
		private class Block{
			internal T[] values;
			internal int length;
			internal Block next;
			internal Block prev;
			internal Block(int size){
				length = 0;
				values = new T[size];
			}
			~Block(){
				next = null;
				prev = null;
				if(values != null){
					for(int i = 0; i < values.Length; i++){
						values[i] = default(T);
					}
				}
				length = 0;
			}
			/// <summary>
			/// Links a new empty block of the same capacity right after this one and repairs the
			/// back link of the block that followed.
			/// </summary>
			private void InsertNextBlock(){
				Block NB = new Block(values.Length);
				NB.prev = this;
				NB.next = next;
				next = NB;
				if(NB.next != null){
					NB.next.prev = NB;
				}
			}
			internal void Add(T v){
				if(values.Length == length){
					InsertNextBlock();
					next.Add(v);
				}
				else{
					values[length] = v;
					length++;
				}
			}
			/// <summary>
			/// When this block is full, a new block is linked after it. An insert at the end goes
			/// straight into that block; otherwise the last element moves to slot 0 of the new
			/// block to free a slot. Example with capacity 4: inserting x at 1 into [a,b,c,d] gives
			/// [a,x,b,c] followed by [d].
			/// </summary>
			internal void Insert(int idx, T v){
				if(values.Length == length){
					InsertNextBlock();

					if(length <= idx){
						next.Insert(idx - length, v);
						return;
					}
					next.Insert(0, values[length - 1]);
					length--;
				}
				for(int i = length; idx < i; i--){
					values[i] = values[i - 1];
				}
				values[idx] = v;
				length++;
			}
			/// <summary>
			/// Shifts later elements left and resets the freed slot to default so it keeps no old
			/// value.
			/// </summary>
			internal void RemoveAt(int idx){
				if(idx < 0 || length <= idx){
					throw new IndexOutOfRangeException();
				}
				for(int i = idx; i < length - 1; i++){
					values[i] = values[i + 1];
				}
				this.values[length - 1] = default(T);
				length--;
			}
		}
		/// <summary>
		/// The cache version 0 never equals the list version 1, so the first lookup walks from
		/// header.
		/// </summary>
		public LinkedBlockList(int factor = 16){
			ai_cache.updateNum = 0;
			updateNum = 1;
			Factor = factor;
			header = new Block(Factor);
			tail   = header;
			count  = 0;
		}
		/// <summary>
		/// Creates initialSize default-valued elements by setting block lengths only, filling each
		/// block to factor except the last. Example: 40 with factor 16 gives lengths 16, 16, 8.
		/// </summary>
		public LinkedBlockList(int initialSize, int factor){
			ai_cache.updateNum = 0;
			updateNum = 1;
			Factor = factor;
			count = initialSize;
			header = new Block(factor);
			tail   = header;

			if(initialSize < factor){
				header.length = initialSize;
			}
			else{
				tail.length = factor;
				initialSize = initialSize - factor;

				while(initialSize > 0){
					tail.next = new Block(factor);
					tail.next.prev = tail;
					tail = tail.next;

					if(initialSize > factor){
						tail.length = factor;
						initialSize = initialSize - factor;
					}
					else{
						tail.length = initialSize;
						initialSize = 0;
					}
				}
			}
		}
		/// <summary>
		/// Copies the array in blocks of factor elements, the last block taking the remainder; 33
		/// elements with factor 16 give 16, 16, 1.
		/// </summary>
		public LinkedBlockList(T[] initialValues, int factor = 16){
			ai_cache.updateNum = 0;
			updateNum = 1;
			int i = 0;
			count = initialValues.Length; 
			Factor = factor;
			header = new Block(factor);
			tail   = header;

			if(initialValues.Length < factor){
				for(int j = 0; j < initialValues.Length; j++){
					tail.values[j] = initialValues[j];
				}
				tail.length = initialValues.Length;
			}
			else{
				for(int j = 0; j < factor; j++){
					tail.values[j] = initialValues[j + i];
				}
				tail.length = factor;
				i = i + factor;

				while(i < initialValues.Length){
					tail.next = new Block(factor);
					tail.next.prev = tail;
					tail = tail.next;

					if(initialValues.Length - i > factor){
						for(int j = 0; j < factor; j++){
							tail.values[j] = initialValues[j + i];
						}
						tail.length = factor;
						i = i + factor;
					}
					else{
						for(int j = 0; j < initialValues.Length - i; j++){
							tail.values[j] = initialValues[j + i];
						}
						tail.length = initialValues.Length - i;
						i = initialValues.Length;
					}
				}
			}
		}
		/// <summary>
		/// Fills each block only to factor/2 before starting a new one, leaving free slots for
		/// later inserts.
		/// </summary>
		public LinkedBlockList(IEnumerable<T> initialValues, int factor = 16){
			ai_cache.updateNum = 0;
			updateNum = 1;
			count = 0;
			Factor = factor;
			header = new Block(factor);
			tail   = header;

			foreach(T e in initialValues){
				if(tail.length == factor/2){
					tail.next = new Block(factor);
					tail.next.prev = tail;
					tail = tail.next;
				}

				tail.Add(e);
				// Keeps tail on the last block if Add had to link a new one.
				if(tail.next != null){
					tail = tail.next;
				}
				count++;
			}
		}
		~LinkedBlockList(){
			updateNum++;
			count = 0;
			header = null;
			tail   = null;
		}
		/// <summary>
		/// Repacks all elements into a fresh chain of half-full blocks. The version is bumped
		/// before the foreach, so the enumerator it creates takes the new version and does not
		/// throw. The old chain is then unlinked from tail back to header before both fields switch
		/// to the new chain.
		/// </summary>
		public void Rearrange(){
			updateNum++;
			Block H = new Block(Factor);
			Block T = H;
			foreach(T e in this){
				if(T.length == Factor/2){
					T.next = new Block(Factor);
					T.next.prev = T;
					T = T.next;
				}
				T.Add(e);
			}
			while(header != tail){
				Block t = tail.prev;
				tail.prev = null;
				t.next = null;
				tail = t;
			}
			header = H;
			tail = T;
		}
		/// <summary>
		/// Maps a list index to a block and offset. If the cache is current and the index is below
		/// count and within 10 of the cached index, it walks blocks from the cached block;
		/// otherwise it walks from header. The result becomes the new cache entry.
		/// </summary>
		private Address IndexToAddress(int idx){
			if(idx < 0){
				throw new IndexOutOfRangeException();
			}
			if(ai_cache.updateNum == updateNum && ai_cache.idx - 10 < idx && idx < ai_cache.idx + 10 && idx < count){
				if(ai_cache.idx == idx){
					return ai_cache.addr;
				}
				else if(ai_cache.idx < idx){
					// ai_cache.idx - ai_cache.addr.idx is the list index of the cached block's
					// slot 0, so i is the offset from that block's start. Example: cached index 20
					// at offset 4 means the block starts at 16; index 25 gives i = 9, and with a
					// block length of 8 the walk lands at offset 1 of the next block.
					int i = idx - (ai_cache.idx - ai_cache.addr.idx);
					while(ai_cache.addr.block.length <= i){
						i -= ai_cache.addr.block.length;
						ai_cache.addr.block = ai_cache.addr.block.next;
					}
					ai_cache.addr.idx = i;
	
					ai_cache.idx = idx;
					return ai_cache.addr;
				}
				else{
					int i = idx - (ai_cache.idx - ai_cache.addr.idx);
					// Going back, each step adds the previous block's length until the offset is
					// no longer negative.
					while(i < 0){
						ai_cache.addr.block = ai_cache.addr.block.prev;
						i += ai_cache.addr.block.length;
					}
					ai_cache.addr.idx = i;

					ai_cache.idx = idx;
					return ai_cache.addr;
				}
			}

			Address addr = new Address(header, idx);
			// The walk stops at tail at the latest, so an index past the end leaves an offset
			// beyond tail's length and throws below.
			while(addr.block != tail && addr.block.length <= addr.idx){
				addr.idx = addr.idx - addr.block.length;
				addr.block = addr.block.next;
			}

			if(addr.block.length <= addr.idx){
				throw new IndexOutOfRangeException();
			}

			ai_cache.updateNum = updateNum;
			ai_cache.addr = addr;
			ai_cache.idx = idx;
			return addr;
		}
		/// <summary>
		/// Reverse mapping: uses the cache when the address lies in the cached block or one next to
		/// it, otherwise sums block lengths from header. It returns -1 when the block is not in the
		/// chain; a found index refreshes the cache.
		/// </summary>
		private int AddressToIndex(Address addr){
			if(ai_cache.updateNum == updateNum){
				if(ai_cache.addr.block == addr.block){
					ai_cache.idx = ai_cache.idx - ai_cache.addr.idx + addr.idx;
					ai_cache.addr = addr;
					return ai_cache.idx;
				}
				else if(ai_cache.addr.block.prev == addr.block){
					// The previous block starts at the cached block's start minus that block's
					// length.
					ai_cache.idx = ai_cache.idx - ai_cache.addr.idx - ai_cache.addr.block.prev.length + addr.idx;
					ai_cache.addr = addr;
					return ai_cache.idx;
				}
				else if(ai_cache.addr.block.next == addr.block){
					ai_cache.idx = ai_cache.idx - ai_cache.addr.idx + ai_cache.addr.block.length + addr.idx;
					ai_cache.addr = addr;
					return ai_cache.idx;
				}
			}

			Address other = new Address(header, 0);
			while(other.block != tail && other.block != addr.block){
				other.idx += other.block.length;
				other.block = other.block.next;
			}

			if(other.block != addr.block){
				return -1;
			}

			ai_cache.updateNum = updateNum;
			ai_cache.addr = addr;
			ai_cache.idx = other.idx + addr.idx;
			return other.idx + addr.idx;
		}
		public int IndexOf(T item){
			int idx = 0;
			for(Block current = header; current != null; current = current.next){
				for(int i = 0; i < current.length; i++){
					// The default comparer also matches null elements of a reference type.
					if(EqualityComparer<T>.Default.Equals(current.values[i], item)){
						return idx + i;
					}
				}
				idx += current.length;
			}
			return -1;
		}
		/// <summary>
		/// An index equal to Count becomes an append, because IndexToAddress rejects any index not
		/// below count.
		/// </summary>
		public void Insert(int index, T item){
			if(index < 0){
				throw new IndexOutOfRangeException();
			}

			if(index == this.Count){
				Add(item);
				return;
			}

			Address addr = IndexToAddress(index);
			if(!addr.IsValid()){
				throw new IndexOutOfRangeException();
			}

			updateNum++;

			addr.block.Insert(addr.idx, item);
			count++;

			// If the tail block split, the new block after it becomes tail.
			if(tail.next != null){
				tail = tail.next;
			}
		}
		public void RemoveAt(int index){
			if(index < 0){
				throw new IndexOutOfRangeException();
			}

			Address addr = IndexToAddress(index);
			if(!addr.IsValid()){
				throw new IndexOutOfRangeException();
			}

			updateNum++;

			addr.block.RemoveAt(addr.idx);
			count--;
			// An emptied block is unlinked unless it is the only one, so header always exists.
			if(addr.block.length == 0 && header != tail){
				if(addr.block == header){
					header = addr.block.next;

					addr.block.next.prev = null;
					addr.block.next = null;
					addr.block = null;
				}
				else if(addr.block == tail){ 
					tail = addr.block.prev;

					addr.block.prev.next = null;
					addr.block.prev = null;
				}
				else{
					addr.block.next.prev = addr.block.prev;
					addr.block.prev.next = addr.block.next;
					addr.block.next = null;
					addr.block.prev = null;
					addr.block      = null;
				}
			}
		}
		/// <summary>
		/// The setter replaces a value in place without bumping the version, so the cache and open
		/// enumerators stay valid.
		/// </summary>
		public T this[int index]{
			get{
				if(index < 0){
					throw new IndexOutOfRangeException();
				}

				Address addr = IndexToAddress(index);
				if(!addr.IsValid()){
					throw new IndexOutOfRangeException();
				}

				return addr.block.values[addr.idx];
			}
			set{
				if(index < 0){
					throw new IndexOutOfRangeException();
				}

				Address addr = IndexToAddress(index);
				if(!addr.IsValid()){
					throw new IndexOutOfRangeException();
				}

				addr.block.values[addr.idx] = value;
			}
		}
		public void Add(T item){
			updateNum++;
			count++;

			// On a full tail, Block.Add links a new block and stores the item there, and tail then
			// moves to it.
			tail.Add(item);
			if(tail.next != null){
				tail = tail.next;
			}
		}
		/// <summary>
		/// Unlinks every block but header, then resets header's used slots so the one remaining
		/// block keeps no old values.
		/// </summary>
		public void Clear(){
			updateNum++;
			count  = 0;

			while(header != tail){
				Block tmp = tail.prev;

				tail.prev = null;
				tmp.next = null;
				tail = tmp;
			}

			for(int i = 0; i < header.length; i++){
				header.values[i] = default(T);
			}

			header.length = 0;
		}
		public bool Contains(T item){
			return IndexOf(item) != -1;
		}
		public void CopyTo(T[] array, int arrayIndex){
			for(Block cur = header; cur != null; cur = cur.next){
				for(int i = 0; i < cur.length; i++){
					array[arrayIndex] = cur.values[i];
					arrayIndex++;
				}
			}
		}
		public int Count{
			get{
				return count;
			}
		}
		public bool IsReadOnly{
			get{
				return false;
			}
		}
		/// <summary>
		/// Removes only the first match and unlinks its block if it empties. The version is bumped
		/// before the search, so even a miss invalidates the cache and open enumerators.
		/// </summary>
		public bool Remove(T item){
			updateNum++;
			for(Block cur = header; cur != null; cur = cur.next){
				for(int i = 0; i < cur.length; i++){
					if(EqualityComparer<T>.Default.Equals(cur.values[i], item)){
						count--;
						cur.RemoveAt(i);
						if(cur.length == 0 && header != tail){
							if(cur == header){
								header = cur.next;
								header.prev = null;
								cur.next = null;
								cur = null;
							}
							else if(cur == tail ){ 
								tail = cur.prev;
								tail.next = null;
								cur.prev = null;
								cur = null;
							}
							else{
								cur.next.prev = cur.prev;
								cur.prev.next = cur.next;
								cur.next = null;
								cur.prev = null;
								cur = null;
							}
						}
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// Last index lookup: the version it was made under, the block address found and its list
		/// index.
		/// </summary>
		private struct AddrInxCache{
			internal int updateNum;
			internal Address addr;
			internal int idx;
		}
		private AddrInxCache ai_cache;
		public IEnumerator<T> GetEnumerator(){
			return new Enumerator(this);
		}
		IEnumerator IEnumerable.GetEnumerator(){
			return new Enumerator(this);
		}
		public int Add(object value){
			this.Add((T)value);
			// The appended item is last, so its index is count - 1.
			return this.count-1;
		}
		public bool Contains(object value){
			return Contains((T)value);
		}
		public int IndexOf(object value){
			return IndexOf((T)value);
		}
		public void Insert(int index, object value){
			this.Insert(index, (T)value);
		}
		public bool IsFixedSize{
			get{
				return false;
			}
		}
		object IList.this[int index]{
			get{
				return this[index];
			}
			set{
				this[index] = (T)value;
			}
		}
		public void Remove(object value){
			this.Remove((T)value);
		}
		public void CopyTo(Array array, int index){
			// Walks the list with its own enumerator and writes each element with SetValue from
			// index on.
			foreach(T v in this){
				array.SetValue(v, index++);
			}
		}
		public bool IsSynchronized{
			get{
				return false;
			}
		}
		public object SyncRoot{
			get{
				return null;
			}
		}
		/// <summary>
		/// Appends one element at a time through Add, each bumping the version.
		/// </summary>
		public void AddRange(IEnumerable<T> collection){
			foreach(T v in collection){
				Add(v);
			}
		}
	}
}
