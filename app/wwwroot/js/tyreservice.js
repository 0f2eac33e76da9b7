// Page visibility for the views that refresh themselves: they stop while the tab is hidden.
(function () {
	const subscriptions = new Map();
	let lastId = 0;

	window.subscribeDocumentVisibilityChange = function (dotNetRef) {
		const id = ++lastId;
		const handler = () => dotNetRef.invokeMethodAsync("Document_VisibilityChanged", document.hidden);
		subscriptions.set(id, handler);
		document.addEventListener("visibilitychange", handler);
		return id;
	};

	window.unsubscribeDocumentVisibilityChange = function (id) {
		const handler = subscriptions.get(id);
		if (handler) {
			document.removeEventListener("visibilitychange", handler);
			subscriptions.delete(id);
		}
	};

	window.isDocumentHidden = function () {
		return document.hidden;
	};
})();
