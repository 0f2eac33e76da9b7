// Page visibility for the views that refresh themselves: they stop while the tab is hidden.
window.tyreservice = (function () {
	const subscriptions = new Map();
	let lastId = 0;

	return {
		subscribeDocumentVisibilityChange(dotNetRef) {
			const id = ++lastId;
			const handler = () => dotNetRef.invokeMethodAsync("Document_VisibilityChanged");
			subscriptions.set(id, handler);
			document.addEventListener("visibilitychange", handler);
			return id;
		},

		unsubscribeDocumentVisibilityChange(id) {
			const handler = subscriptions.get(id);
			if (handler) {
				document.removeEventListener("visibilitychange", handler);
				subscriptions.delete(id);
			}
		},

		isDocumentHidden() {
			return document.hidden;
		},

		// Closes the work plan's appointment tooltip (through its own close button) before the plans are reloaded.
		hideWorkPlanTooltip() {
			document.querySelector(".dx-scheduler-tooltip .dx-scheduler-close")?.click();
		},
	};
})();
